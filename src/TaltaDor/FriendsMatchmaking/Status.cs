/*
 * Carries a required boolean Success and an optional list Party of FriendStatus structs as Thrift
 * fields 1 and 2. Read decodes the list by creating and reading one FriendStatus per element,
 * leaving the element format to that type. Write sends the list only when the Party setter has
 * marked it set and the list is not null. Presence of Party is therefore shared between the
 * setter, Read and Write through __isset.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Thrift;
using Thrift.Protocol;

namespace TaltaDor.FriendsMatchmaking {
  [Serializable]
  public class Status : TAbstractBase, TBase {

    public bool Success { get; set; }

    /// <summary>
    /// Assigning Party, even to null, sets __isset.party. Write still skips a null list, while an
    /// empty list goes out as a zero-length list.
    /// </summary>
    private List<FriendStatus> _party;
    public List<FriendStatus> Party {
      get {
        return _party;
      }
      set {
        __isset.party = true;
        this._party = value;
      }
    }

    /// <summary>
    /// Where a player stands in a party.
    /// </summary>
    public enum StatusValue {
      CONFIRMED = 2,
    }

    public Isset __isset;
    [Serializable]
    public struct Isset {
      public bool party;
    }

    public Status() {
    }

    public void Read (TProtocol iprot) {
      bool isset_success = false;
      TField field;
      iprot.ReadStructBegin();
      while (true) {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) {
          break;
        }
        switch (field.ID) {
          case 1:
            if (field.Type == TType.Bool) {
              Success = iprot.ReadBool();
              isset_success = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 2:
            if (field.Type == TType.List) {
              {
                // Read replaces any earlier list with a new one through the setter, which also
                // marks the field as set.
                Party = new List<FriendStatus>();
                TList _list0 = iprot.ReadListBegin();
                // The count comes from the list header: for a header of 3, three FriendStatus
                // structs are read in order and appended.
                for( int _i1 = 0; _i1 < _list0.Count; ++_i1)
                {
                  FriendStatus _elem2 = new FriendStatus();
                  _elem2 = new FriendStatus();
                  _elem2.Read(iprot);
                  Party.Add(_elem2);
                }
                iprot.ReadListEnd();
              }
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
      if (!isset_success)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
    }

    public void Write(TProtocol oprot) {
      TStruct struc = new TStruct("Status");
      oprot.WriteStructBegin(struc);
      TField field = new TField();
      field.Name = "success";
      field.Type = TType.Bool;
      field.ID = 1;
      oprot.WriteFieldBegin(field);
      oprot.WriteBool(Success);
      oprot.WriteFieldEnd();
      if (Party != null && __isset.party) {
        field.Name = "party";
        field.Type = TType.List;
        field.ID = 2;
        oprot.WriteFieldBegin(field);
        {
          oprot.WriteListBegin(new TList(TType.Struct, Party.Count));
          foreach (FriendStatus _iter0 in Party)
          {
            _iter0.Write(oprot);
          }
          oprot.WriteListEnd();
        }
        oprot.WriteFieldEnd();
      }
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    public override string ToString() {
      StringBuilder __sb = new StringBuilder("Status(");
      __sb.Append("Success: ");
      __sb.Append(this.Success);
      __sb.Append(",Party: ");
      // Appending a List object writes its type name rather than its elements, and a null Party
      // adds nothing.
      __sb.Append(this.Party);
      __sb.Append(")");
      return __sb.ToString();
    }
  }
}
