/*
 * Holds a gacha's id, an integer display order and a 64-bit EndAt value, and serialises them over
 * a Thrift protocol as fields 1, 2 and 3. Read accepts the fields in any order and throws unless
 * all three arrived with the right types. Write always emits all three.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Thrift;
using Thrift.Protocol;

namespace TaltaDor.DataModel {
  [Serializable]
  public class Gacha : TAbstractBase, TBase {

    public string GachaId { get; set; }

    /// <summary>
    /// Zero is also a legal value, so only the local flags in Read show whether field 2 was
    /// present, not the property itself.
    /// </summary>
    public int DisplayOrder { get; set; }

    /// <summary>
    /// Travels as I64 only: a field 3 sent as I32 is skipped, so Read then throws as if EndAt were
    /// missing.
    /// </summary>
    public long EndAt { get; set; }

    public Gacha() {
    }

    /// <summary>
    /// Each required field has a local flag that is set only after a read with the matching type.
    /// Unknown field IDs are skipped without error.
    /// </summary>
    public void Read (TProtocol iprot) {
      bool isset_gachaId = false;
      bool isset_displayOrder = false;
      bool isset_endAt = false;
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
              DisplayOrder = iprot.ReadI32();
              isset_displayOrder = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 3:
            if (field.Type == TType.I64) {
              EndAt = iprot.ReadI64();
              isset_endAt = true;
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
      if (!isset_gachaId)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_displayOrder)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_endAt)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
    }

    public void Write(TProtocol oprot) {
      TStruct struc = new TStruct("Gacha");
      oprot.WriteStructBegin(struc);
      TField field = new TField();
      field.Name = "gachaId";
      field.Type = TType.String;
      field.ID = 1;
      oprot.WriteFieldBegin(field);
      oprot.WriteString(GachaId);
      oprot.WriteFieldEnd();
      field.Name = "displayOrder";
      field.Type = TType.I32;
      field.ID = 2;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32(DisplayOrder);
      oprot.WriteFieldEnd();
      field.Name = "endAt";
      field.Type = TType.I64;
      field.ID = 3;
      oprot.WriteFieldBegin(field);
      oprot.WriteI64(EndAt);
      oprot.WriteFieldEnd();
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    /// <summary>
    /// Formats as, for example, Gacha(GachaId: g1,DisplayOrder: 3,EndAt: 0), with no space after
    /// the commas.
    /// </summary>
    public override string ToString() {
      StringBuilder __sb = new StringBuilder("Gacha(");
      __sb.Append("GachaId: ");
      __sb.Append(this.GachaId);
      __sb.Append(",DisplayOrder: ");
      __sb.Append(this.DisplayOrder);
      __sb.Append(",EndAt: ");
      __sb.Append(this.EndAt);
      __sb.Append(")");
      return __sb.ToString();
    }
  }
}
