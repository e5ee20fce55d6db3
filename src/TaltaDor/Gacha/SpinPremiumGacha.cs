/*
 * Requests a spin of a premium offer, named by its offer id and a PremiumGachaType. Read demands
 * both fields. It skips unknown ids and fields whose wire type does not match, and throws
 * INVALID_DATA after the struct if either field is absent. Write emits both fields in id order.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Thrift;
using Thrift.Protocol;

namespace TaltaDor.Gacha {
  [Serializable]
  public class SpinPremiumGacha : TAbstractBase, TBase {

    public string OfferId { get; set; }

    public PremiumGachaType GachaType { get; set; }

    public SpinPremiumGacha() {
    }

    public void Read (TProtocol iprot) {
      bool isset_offerId = false;
      bool isset_gachaType = false;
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
              OfferId = iprot.ReadString();
              isset_offerId = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 2:
            if (field.Type == TType.I32) {
              // There is no range check. Since stepup is the only named value, an incoming 2 is
              // kept as PremiumGachaType 2 and printed as "2".
              GachaType = (PremiumGachaType)iprot.ReadI32();
              isset_gachaType = true;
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
      // A mistyped field 1 or 2 was skipped above, leaving its flag false, so it fails here the
      // same way as a missing one.
      if (!isset_offerId)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_gachaType)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
    }

    public void Write(TProtocol oprot) {
      TStruct struc = new TStruct("SpinPremiumGacha");
      oprot.WriteStructBegin(struc);
      TField field = new TField();
      field.Name = "offerId";
      field.Type = TType.String;
      field.ID = 1;
      oprot.WriteFieldBegin(field);
      oprot.WriteString(OfferId);
      oprot.WriteFieldEnd();
      field.Name = "gachaType";
      field.Type = TType.I32;
      field.ID = 2;
      oprot.WriteFieldBegin(field);
      // A freshly built instance has GachaType 0, which is not stepup. Unless GachaType is
      // assigned, that 0 is what goes on the wire.
      oprot.WriteI32((int)GachaType);
      oprot.WriteFieldEnd();
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    public override string ToString() {
      StringBuilder __sb = new StringBuilder("SpinPremiumGacha(");
      __sb.Append("OfferId: ");
      __sb.Append(this.OfferId);
      __sb.Append(",GachaType: ");
      __sb.Append(this.GachaType);
      __sb.Append(")");
      return __sb.ToString();
    }
  }
}
