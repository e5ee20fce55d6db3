/*
 * Carries a single required bucket id as Thrift field 2 and reads or writes it through a protocol.
 * Reading throws if that field is missing or arrives with another type.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Thrift;
using Thrift.Protocol;

namespace TaltaDor.DataModel {
  [Serializable]
  public class GachaGuarantee : TAbstractBase, TBase {

    public string GachaBucketId { get; set; }

    public GachaGuarantee() {
    }

    /// <summary>
    /// Every field other than ID 2 is skipped, including ID 1, so a stream holding only field 1
    /// ends with GachaBucketId unset and throws.
    /// </summary>
    public void Read (TProtocol iprot) {
      bool isset_gachaBucketId = false;
      TField field;
      iprot.ReadStructBegin();
      while (true) {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) {
          break;
        }
        switch (field.ID) {
          case 2:
            if (field.Type == TType.String) {
              GachaBucketId = iprot.ReadString();
              isset_gachaBucketId = true;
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
      if (!isset_gachaBucketId)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
    }

    /// <summary>
    /// Writes field 2 and then the Stop marker that ends Read's loop.
    /// </summary>
    public void Write(TProtocol oprot) {
      TStruct struc = new TStruct("GachaGuarantee");
      oprot.WriteStructBegin(struc);
      TField field = new TField();
      field.Name = "gachaBucketId";
      field.Type = TType.String;
      field.ID = 2;
      oprot.WriteFieldBegin(field);
      oprot.WriteString(GachaBucketId);
      oprot.WriteFieldEnd();
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    /// <summary>
    /// Renders as GachaGuarantee(GachaBucketId: x).
    /// </summary>
    public override string ToString() {
      StringBuilder __sb = new StringBuilder("GachaGuarantee(");
      __sb.Append("GachaBucketId: ");
      __sb.Append(this.GachaBucketId);
      __sb.Append(")");
      return __sb.ToString();
    }
  }
}
