/*
 * Carries a tier record of three required fields, an id, a name and an int rank, and moves it to
 * and from a Thrift protocol. Read accepts the fields in any order, skips unknown ids and
 * mismatched wire types, and throws when any of the three is missing after the stop marker. Write
 * always emits all three in id order.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Thrift;
using Thrift.Protocol;

namespace TaltaDor.DataModel {
  [Serializable]
  public class Tier : TAbstractBase, TBase {

    public string TierId { get; set; }

    public string TierName { get; set; }

    public int TierRank { get; set; }

    public Tier() {
    }

    /// <summary>
    /// Example: input holding field 3 as I32, then field 1 as a string, then field 2 sent as an I32
    /// sets TierRank and TierId. It skips field 2 for its type and then throws at the
    /// isset_tierName check.
    /// </summary>
    public void Read (TProtocol iprot) {
      bool isset_tierId = false;
      bool isset_tierName = false;
      bool isset_tierRank = false;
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
              TierId = iprot.ReadString();
              isset_tierId = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 2:
            if (field.Type == TType.String) {
              TierName = iprot.ReadString();
              isset_tierName = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 3:
            if (field.Type == TType.I32) {
              // TierRank takes any int the input holds; no range or sign is checked here.
              TierRank = iprot.ReadI32();
              isset_tierRank = true;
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
      // The checks come after ReadStructEnd, so the stream is fully consumed for this struct even
      // when the record is then rejected.
      if (!isset_tierId)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_tierName)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_tierRank)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
    }

    public void Write(TProtocol oprot) {
      TStruct struc = new TStruct("Tier");
      oprot.WriteStructBegin(struc);
      TField field = new TField();
      field.Name = "tierId";
      field.Type = TType.String;
      field.ID = 1;
      oprot.WriteFieldBegin(field);
      oprot.WriteString(TierId);
      oprot.WriteFieldEnd();
      field.Name = "tierName";
      field.Type = TType.String;
      field.ID = 2;
      oprot.WriteFieldBegin(field);
      oprot.WriteString(TierName);
      oprot.WriteFieldEnd();
      field.Name = "tierRank";
      field.Type = TType.I32;
      field.ID = 3;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32(TierRank);
      oprot.WriteFieldEnd();
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    public override string ToString() {
      StringBuilder __sb = new StringBuilder("Tier(");
      __sb.Append("TierId: ");
      __sb.Append(this.TierId);
      __sb.Append(",TierName: ");
      __sb.Append(this.TierName);
      __sb.Append(",TierRank: ");
      __sb.Append(this.TierRank);
      __sb.Append(")");
      return __sb.ToString();
    }
  }
}
