/*
 * Pairs a player's profile details with a status value, both required. Read builds a PlayerDetails
 * from the nested struct in field 1 and casts the int in field 2 to Status.StatusValue, throwing
 * INVALID_DATA if either is missing. Write sends both and needs Player to be non-null.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Thrift;
using Thrift.Protocol;

namespace TaltaDor.FriendsMatchmaking {
  [Serializable]
  public class FriendStatus : TAbstractBase, TBase {

    public TaltaDor.Profile.PlayerDetails Player { get; set; }

    /// <summary>
    /// Carried as its int value. The cast on read does no range check, so unlisted ints pass
    /// through as unnamed StatusValue values.
    /// </summary>
    public Status.StatusValue Status { get; set; }

    public FriendStatus() {
    }

    public void Read (TProtocol iprot) {
      bool isset_player = false;
      bool isset_status = false;
      TField field;
      iprot.ReadStructBegin();
      while (true) {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) {
          break;
        }
        switch (field.ID) {
          case 1:
            if (field.Type == TType.Struct) {
              // A new PlayerDetails is filled by its own Read, so anything thrown inside that
              // nested struct propagates out of this Read.
              Player = new TaltaDor.Profile.PlayerDetails();
              Player.Read(iprot);
              isset_player = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 2:
            if (field.Type == TType.I32) {
              Status = (Status.StatusValue)iprot.ReadI32();
              isset_status = true;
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
      // Both checks follow ReadStructEnd, so fields may arrive in either order.
      if (!isset_player)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_status)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
    }

    public void Write(TProtocol oprot) {
      TStruct struc = new TStruct("FriendStatus");
      oprot.WriteStructBegin(struc);
      TField field = new TField();
      field.Name = "player";
      field.Type = TType.Struct;
      field.ID = 1;
      oprot.WriteFieldBegin(field);
      // Player is dereferenced without a check, so Write requires it to be set.
      Player.Write(oprot);
      oprot.WriteFieldEnd();
      field.Name = "status";
      field.Type = TType.I32;
      field.ID = 2;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32((int)Status);
      oprot.WriteFieldEnd();
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    public override string ToString() {
      StringBuilder __sb = new StringBuilder("FriendStatus(");
      __sb.Append("Player: ");
      // ToString, unlike Write, copes with a null Player.
      __sb.Append(this.Player == null ? "<null>" : this.Player.ToString());
      __sb.Append(",Status: ");
      __sb.Append(this.Status);
      __sb.Append(")");
      return __sb.ToString();
    }
  }
}
