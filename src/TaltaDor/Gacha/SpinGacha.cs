/*
 * Requests a spin of one gacha, named by its id and a BasicGachaType. Read requires both fields
 * and throws INVALID_DATA if either is missing or arrived with the wrong wire type. Write always
 * emits both, with the enum sent as its underlying i32.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Thrift;
using Thrift.Protocol;

namespace TaltaDor.Gacha {
  [Serializable]
  public class SpinGacha : TAbstractBase, TBase {

    public string GachaId { get; set; }

    public BasicGachaType GachaType { get; set; }

    public SpinGacha() {
    }

    public void Read (TProtocol iprot) {
      bool isset_gachaId = false;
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
              GachaId = iprot.ReadString();
              isset_gachaId = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 2:
            if (field.Type == TType.I32) {
              // The cast accepts any i32, so a value with no BasicGachaType name is stored as is,
              // and ToString prints it as a number.
              GachaType = (BasicGachaType)iprot.ReadI32();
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
      // Checked only after ReadStructEnd, so the struct is fully consumed before the throw.
      if (!isset_gachaId)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_gachaType)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
    }

    public void Write(TProtocol oprot) {
      TStruct struc = new TStruct("SpinGacha");
      oprot.WriteStructBegin(struc);
      TField field = new TField();
      field.Name = "gachaId";
      field.Type = TType.String;
      field.ID = 1;
      oprot.WriteFieldBegin(field);
      // GachaId should be assigned before Write, since it is written without a null test.
      oprot.WriteString(GachaId);
      oprot.WriteFieldEnd();
      field.Name = "gachaType";
      field.Type = TType.I32;
      field.ID = 2;
      oprot.WriteFieldBegin(field);
      // An unset GachaType is written as 0, the enum's default value.
      oprot.WriteI32((int)GachaType);
      oprot.WriteFieldEnd();
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    public override string ToString() {
      StringBuilder __sb = new StringBuilder("SpinGacha(");
      __sb.Append("GachaId: ");
      __sb.Append(this.GachaId);
      __sb.Append(",GachaType: ");
      __sb.Append(this.GachaType);
      __sb.Append(")");
      return __sb.ToString();
    }
  }
}
