/*
 * Carries a required PlanetId string and a required LeaderId long as Thrift fields 1 and 2, with
 * the same wire layout as LeaveParty and StartGame. It has only a parameterless constructor, so
 * senders set both properties before calling Write, which emits both unconditionally. Read skips
 * unknown ids and wrongly typed fields, then rejects the struct if either required field is
 * absent.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Thrift;
using Thrift.Protocol;

namespace TaltaDor.FriendsMatchmaking {
  [Serializable]
  public class PartyInvite : TAbstractBase, TBase {

    public string PlanetId { get; set; }

    public long LeaderId { get; set; }

    public PartyInvite() {
    }

    public void Read (TProtocol iprot) {
      // Each required field has its own flag. The checks below run in field order, so a struct
      // missing both fields fails on PlanetId first, though both throw the same exception.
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
      TStruct struc = new TStruct("PartyInvite");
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
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    /// <summary>
    /// PlanetId is appended as is, and a null string adds nothing, giving for example
    /// "PartyInvite(PlanetId: ,LeaderId: 7)".
    /// </summary>
    public override string ToString() {
      StringBuilder __sb = new StringBuilder("PartyInvite(");
      __sb.Append("PlanetId: ");
      __sb.Append(this.PlanetId);
      __sb.Append(",LeaderId: ");
      __sb.Append(this.LeaderId);
      __sb.Append(")");
      return __sb.ToString();
    }
  }
}
