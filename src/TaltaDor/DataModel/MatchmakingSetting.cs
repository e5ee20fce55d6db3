/*
 * Holds one key and integer value pair and converts it to and from a Thrift struct in which both
 * fields are required.
 */
namespace TaltaDor.DataModel
{
  
  [System.Serializable()]
  public class MatchmakingSetting : Thrift.Protocol.TAbstractBase, Thrift.Protocol.TBase
  {
    public MatchmakingSetting()
    {
    }

    /// <summary>
    /// Key is stored as given, with no check for null or for duplicates across settings.
    /// </summary>
    public MatchmakingSetting(string key, int value) : this()
    {
      this.Key = key;
      this.Value = value;
    }

    public string Key { get; set; }

    public int Value { get; set; }

    /// <summary>
    /// Reads fields in any order; a repeated ID keeps its last value, and unknown IDs or mismatched
    /// types are skipped. A struct lacking either field throws INVALID_DATA after ReadStructEnd,
    /// with Key checked first.
    /// </summary>
    public void Read(Thrift.Protocol.TProtocol iprot)
    {
      bool isSetKey = false;
      bool isSetValue = false;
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
              this.Key = iprot.ReadString();
              isSetKey = true;
            }
            else
            {
              Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 2:
            if (field.Type == Thrift.Protocol.TType.I32)
            {
              this.Value = iprot.ReadI32();
              isSetValue = true;
            }
            else
            {
              Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          default:
            Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
            break;
        }
        iprot.ReadFieldEnd();
      }
      iprot.ReadStructEnd();
      if (!isSetKey)
        throw new Thrift.Protocol.TProtocolException(Thrift.Protocol.TProtocolException.INVALID_DATA);
      if (!isSetValue)
        throw new Thrift.Protocol.TProtocolException(Thrift.Protocol.TProtocolException.INVALID_DATA);
    }

    /// <summary>
    /// Writes key, then value, then a stop marker, which Read relies on to leave its loop.
    /// </summary>
    public void Write(Thrift.Protocol.TProtocol oprot)
    {
      Thrift.Protocol.TStruct struc = new Thrift.Protocol.TStruct("MatchmakingSetting");
      oprot.WriteStructBegin(struc);
      Thrift.Protocol.TField field = new Thrift.Protocol.TField();
      field.Name = "key";
      field.Type = Thrift.Protocol.TType.String;
      field.ID = 1;
      oprot.WriteFieldBegin(field);
      oprot.WriteString(this.Key);
      oprot.WriteFieldEnd();
      field.Name = "value";
      field.Type = Thrift.Protocol.TType.I32;
      field.ID = 2;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32(this.Value);
      oprot.WriteFieldEnd();
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    /// <summary>
    /// Produces text in the form MatchmakingSetting(Key: k,Value: 5).
    /// </summary>
    public override string ToString()
    {
      System.Text.StringBuilder sb = new System.Text.StringBuilder("MatchmakingSetting(");
      sb.Append("Key: ");
      sb.Append(this.Key);
      sb.Append(",Value: ");
      sb.Append(this.Value);
      sb.Append(")");
      return sb.ToString();
    }
  }
}
