/*
 * Carries a debug request naming characters by id, in one required list field. Read rebuilds the
 * list from field 1 and throws if that field never arrived as a list. Write sends the list with
 * each id as a Thrift string.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Thrift;
using Thrift.Protocol;

namespace TaltaDor.Debug {
  [Serializable]
  public class ResetCharacterDefaults : TAbstractBase, TBase {

    /// <summary>
    /// Field 1. It must be non-null when Write runs, since its Count is read to size the list
    /// header.
    /// </summary>
    public List<string> CharacterIds { get; set; }

    public ResetCharacterDefaults() {
    }

    public ResetCharacterDefaults(List<string> characterIds) : this() {
      this.CharacterIds = characterIds;
    }

    public void Read (TProtocol iprot) {
      // Stays false unless field 1 arrives typed as a list, and that is what makes the check after
      // the loop throw.
      bool isset_characterIds = false;
      TField field;
      iprot.ReadStructBegin();
      while (true) {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) {
          break;
        }
        switch (field.ID) {
          case 1:
            if (field.Type == TType.List) {
              {
                // A fresh list each time, so a repeated field 1 replaces rather than extends the
                // ids. An empty list on the wire still counts as present.
                CharacterIds = new List<string>();
                TList _list0 = iprot.ReadListBegin();
                for( int _i1 = 0; _i1 < _list0.Count; ++_i1)
                {
                  string _elem2 = null;
                  _elem2 = iprot.ReadString();
                  CharacterIds.Add(_elem2);
                }
                iprot.ReadListEnd();
              }
              isset_characterIds = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          default:
            TProtocolUtil.Skip(iprot, field.Type);
            break;
        }
        iprot.ReadFieldEnd();
      }
      iprot.ReadStructEnd();
      // Thrown after ReadStructEnd, so the struct is fully consumed even when the message is
      // rejected.
      if (!isset_characterIds)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
    }

    public void Write(TProtocol oprot) {
      TStruct struc = new TStruct("ResetCharacterDefaults");
      oprot.WriteStructBegin(struc);
      TField field = new TField();
      field.Name = "characterIds";
      field.Type = TType.List;
      field.ID = 1;
      oprot.WriteFieldBegin(field);
      {
        oprot.WriteListBegin(new TList(TType.String, CharacterIds.Count));
        foreach (string _iter0 in CharacterIds)
        {
          oprot.WriteString(_iter0);
        }
        oprot.WriteListEnd();
      }
      oprot.WriteFieldEnd();
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    public override string ToString() {
      StringBuilder __sb = new StringBuilder("ResetCharacterDefaults(");
      __sb.Append("CharacterIds: ");
      __sb.Append(this.CharacterIds);
      __sb.Append(")");
      return __sb.ToString();
    }
  }
}
