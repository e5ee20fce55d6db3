/*
 * Pairs a rule id with a ChannelType for each direction, client to server and server to client,
 * and serialises the three as a Thrift struct. Both enums travel as I32 values. Write always emits
 * IDs 1 to 3, then a stop marker. Read takes the fields in any order, skips unknown IDs and
 * mismatched types, and rejects a struct missing any of the three.
 */
namespace TaltaDor.DataModel
{
  
  [System.Serializable()]
  public class MessageTransportRule : Thrift.Protocol.TAbstractBase, Thrift.Protocol.TBase
  {
    public MessageTransportRule()
    {
    }

    /// <summary>
    /// The two directions are independent, so the same ChannelType may be given for both.
    /// </summary>
    public MessageTransportRule(string messageTransportRuleId, ChannelType clientToServer, ChannelType serverToClient) : this()
    {
      this.MessageTransportRuleId = messageTransportRuleId;
      this.ClientToServer = clientToServer;
      this.ServerToClient = serverToClient;
    }

    public string MessageTransportRuleId { get; set; }

    public ChannelType ClientToServer { get; set; }

    public ChannelType ServerToClient { get; set; }

    /// <summary>
    /// Uses local flags, so a value left over from an earlier Read or from the constructor does not
    /// satisfy the checks.
    /// </summary>
    public void Read(Thrift.Protocol.TProtocol iprot)
    {
      bool isSetMessageTransportRuleId = false;
      bool isSetClientToServer = false;
      bool isSetServerToClient = false;
      iprot.ReadStructBegin();
      while (true)
      {
        Thrift.Protocol.TField field = iprot.ReadFieldBegin();
        if (field.Type == Thrift.Protocol.TType.Stop)
        {
          break;
        }
        switch (field.ID)
        {
          case 1:
            if (field.Type == Thrift.Protocol.TType.String)
            {
              this.MessageTransportRuleId = iprot.ReadString();
              isSetMessageTransportRuleId = true;
            }
            else
            {
              Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 2:
            if (field.Type == Thrift.Protocol.TType.I32)
            {
              // The cast does not validate, so an integer with no ChannelType member is kept as
              // is; the same holds for ServerToClient below.
              this.ClientToServer = (ChannelType)iprot.ReadI32();
              isSetClientToServer = true;
            }
            else
            {
              Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 3:
            if (field.Type == Thrift.Protocol.TType.I32)
            {
              this.ServerToClient = (ChannelType)iprot.ReadI32();
              isSetServerToClient = true;
            }
            else
            {
              Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          // Unknown IDs are skipped rather than treated as errors.
          default:
            Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
            break;
        }
        iprot.ReadFieldEnd();
      }
      // The checks run in ID order; a struct carrying only ID 3 throws on the rule id, with
      // ServerToClient already assigned.
      iprot.ReadStructEnd();
      if (!isSetMessageTransportRuleId)
        throw new Thrift.Protocol.TProtocolException(Thrift.Protocol.TProtocolException.INVALID_DATA);
      if (!isSetClientToServer)
        throw new Thrift.Protocol.TProtocolException(Thrift.Protocol.TProtocolException.INVALID_DATA);
      if (!isSetServerToClient)
        throw new Thrift.Protocol.TProtocolException(Thrift.Protocol.TProtocolException.INVALID_DATA);
    }

    public void Write(Thrift.Protocol.TProtocol oprot)
    {
      Thrift.Protocol.TStruct struc = new Thrift.Protocol.TStruct("MessageTransportRule");
      oprot.WriteStructBegin(struc);
      Thrift.Protocol.TField field = new Thrift.Protocol.TField();
      field.Name = "messageTransportRuleId";
      field.Type = Thrift.Protocol.TType.String;
      field.ID = 1;
      oprot.WriteFieldBegin(field);
      oprot.WriteString(this.MessageTransportRuleId);
      oprot.WriteFieldEnd();
      field.Name = "clientToServer";
      field.Type = Thrift.Protocol.TType.I32;
      field.ID = 2;
      oprot.WriteFieldBegin(field);
      // Enums are written as their underlying integers, the form Read casts back.
      oprot.WriteI32((int)this.ClientToServer);
      oprot.WriteFieldEnd();
      field.Name = "serverToClient";
      field.Type = Thrift.Protocol.TType.I32;
      field.ID = 3;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32((int)this.ServerToClient);
      oprot.WriteFieldEnd();
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    /// <summary>
    /// Enum values print by member name, or as a number when the value has no defined member.
    /// </summary>
    public override string ToString()
    {
      System.Text.StringBuilder sb = new System.Text.StringBuilder("MessageTransportRule(");
      sb.Append("MessageTransportRuleId: ");
      sb.Append(this.MessageTransportRuleId);
      sb.Append(",ClientToServer: ");
      sb.Append(this.ClientToServer);
      sb.Append(",ServerToClient: ");
      sb.Append(this.ServerToClient);
      sb.Append(")");
      return sb.ToString();
    }
  }
}
