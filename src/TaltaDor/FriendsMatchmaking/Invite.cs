/*
 * Holds a message with a required string PlanetId, a required long LeaderId and an optional long
 * PlayerId, and moves it to and from a Thrift protocol. Read loops over incoming fields by id
 * until the Stop marker, skipping unknown ids and fields of the wrong type, then throws if a
 * required field never arrived. Write always emits fields 1 and 2, and emits field 3 only when its
 * Isset flag is on. The PlayerId setter turns that flag on, so Read and Write share it through
 * __isset.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Thrift;
using Thrift.Protocol;

namespace TaltaDor.FriendsMatchmaking {
  [Serializable]
  public class Invite : TAbstractBase, TBase {

    public string PlanetId { get; set; }

    public long LeaderId { get; set; }

    /// <summary>
    /// Any assignment to PlayerId, including 0 and the one Read performs, marks the field as set.
    /// Nothing in the class clears the flag afterwards.
    /// </summary>
    private long _playerId;
    public long PlayerId {
      get {
        return _playerId;
      }
      set {
        __isset.playerId = true;
        this._playerId = value;
      }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset {
      public bool playerId;
    }

    public Invite() {
    }

    public void Read (TProtocol iprot) {
      // Required fields are tracked in these locals rather than in __isset. A struct missing field
      // 1 or 2 is still read through to the end and only then rejected.
      bool isset_planetId = false;
      bool isset_leaderId = false;
      TField field;
      iprot.ReadStructBegin();
      while (true) {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) {
          break;
        }
        switch (field.ID) {
          case 1:
            if (field.Type == TType.String) {
              PlanetId = iprot.ReadString();
              isset_planetId = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 2:
            if (field.Type == TType.I64) {
              LeaderId = iprot.ReadI64();
              isset_leaderId = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 3:
            if (field.Type == TType.I64) {
              PlayerId = iprot.ReadI64();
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
      if (!isset_planetId)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_leaderId)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
    }

    public void Write(TProtocol oprot) {
      TStruct struc = new TStruct("Invite");
      oprot.WriteStructBegin(struc);
      TField field = new TField();
      field.Name = "planetId";
      field.Type = TType.String;
      field.ID = 1;
      oprot.WriteFieldBegin(field);
      oprot.WriteString(PlanetId);
      oprot.WriteFieldEnd();
      field.Name = "leaderId";
      field.Type = TType.I64;
      field.ID = 2;
      oprot.WriteFieldBegin(field);
      oprot.WriteI64(LeaderId);
      oprot.WriteFieldEnd();
      // An Invite whose PlayerId was never assigned omits field 3 entirely, and a fresh object
      // reading that struct keeps PlayerId at 0.
      if (__isset.playerId) {
        field.Name = "playerId";
        field.Type = TType.I64;
        field.ID = 3;
        oprot.WriteFieldBegin(field);
        oprot.WriteI64(PlayerId);
        oprot.WriteFieldEnd();
      }
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    public override string ToString() {
      StringBuilder __sb = new StringBuilder("Invite(");
      __sb.Append("PlanetId: ");
      __sb.Append(this.PlanetId);
      __sb.Append(",LeaderId: ");
      __sb.Append(this.LeaderId);
      __sb.Append(",PlayerId: ");
      __sb.Append(this.PlayerId);
      __sb.Append(")");
      return __sb.ToString();
    }
  }
}
