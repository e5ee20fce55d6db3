/*
 * Pairs a bot identifier with a list of squad skin strings and moves both through a Thrift
 * protocol as field 1 (string) and field 2 (list of strings). Read rebuilds the list element by
 * element from the stream and rejects the struct if either field is absent. Write sends the list
 * header with its element count and then each string.
 */
using System.Collections.Generic;
namespace TaltaDor.DataModel
{
  [System.Serializable]
  public class Bot : Thrift.Protocol.TAbstractBase, Thrift.Protocol.TBase
  {
    public Bot()
    {
    }

    public Bot(string botId, List<string> squadSkins) : this()
    {
      this.BotId = botId;
      this.SquadSkins = squadSkins;
    }

    public string BotId { get; set; }

    /// <summary>
    /// Write reads SquadSkins.Count and enumerates the list, so it must be assigned before Write is
    /// called. The constructor stores the caller's list reference itself, not a copy.
    /// </summary>
    public List<string> SquadSkins { get; set; }

    public void Read(Thrift.Protocol.TProtocol iprot)
    {
      bool isset_botId = false;
      bool isset_squadSkins = false;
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
              BotId = iprot.ReadString();
              isset_botId = true;
            }
            else
            {
              Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 2:
            if (field.Type == Thrift.Protocol.TType.List)
            {
              {
                // A fresh list is created for each occurrence of field 2, so a repeated field
                // replaces the earlier list instead of appending to it.
                SquadSkins = new List<string>();
                Thrift.Protocol.TList _list368 = iprot.ReadListBegin();
                // The loop bound comes from the list header. A header with Count 3 reads exactly
                // three strings before ReadListEnd, and Count 0 yields an empty list that still
                // counts as present.
                for (int _i369 = 0; _i369 < _list368.Count; ++_i369)
                {
                  string _elem370 = default(string);
                  _elem370 = iprot.ReadString();
                  SquadSkins.Add(_elem370);
                }
                iprot.ReadListEnd();
              }
              // Marked present only after every element and the list end have been read.
              isset_squadSkins = true;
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
      if (!isset_botId)
        throw new Thrift.Protocol.TProtocolException(Thrift.Protocol.TProtocolException.INVALID_DATA);
      if (!isset_squadSkins)
        throw new Thrift.Protocol.TProtocolException(Thrift.Protocol.TProtocolException.INVALID_DATA);
    }

    public void Write(Thrift.Protocol.TProtocol oprot)
    {
      Thrift.Protocol.TStruct struc = new Thrift.Protocol.TStruct("Bot");
      oprot.WriteStructBegin(struc);
      Thrift.Protocol.TField field = new Thrift.Protocol.TField();
      field.Name = "botId";
      field.Type = Thrift.Protocol.TType.String;
      field.ID = 1;
      oprot.WriteFieldBegin(field);
      oprot.WriteString(BotId);
      oprot.WriteFieldEnd();
      field.Name = "squadSkins";
      field.Type = Thrift.Protocol.TType.List;
      field.ID = 2;
      oprot.WriteFieldBegin(field);
      {
        // The header carries the String element type and the current count, and the reader uses
        // that count as its loop bound.
        oprot.WriteListBegin(new Thrift.Protocol.TList(Thrift.Protocol.TType.String, SquadSkins.Count));
        foreach (string _iter371 in SquadSkins)
        {
          oprot.WriteString(_iter371);
        }
        oprot.WriteListEnd();
      }
      oprot.WriteFieldEnd();
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    public override string ToString()
    {
      System.Text.StringBuilder __sb = new System.Text.StringBuilder("Bot(");
      __sb.Append("BotId: ");
      __sb.Append(BotId);
      __sb.Append(",SquadSkins: ");
      __sb.Append(SquadSkins);
      __sb.Append(")");
      return __sb.ToString();
    }
  }

}
