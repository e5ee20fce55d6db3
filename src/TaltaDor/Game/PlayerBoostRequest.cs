/*
 * Requests a boost identified by a 16-bit value. A constructor sets the value directly, and Thrift
 * Read and Write handle its single required field 1.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Thrift;
using Thrift.Protocol;

namespace TaltaDor.Game {
  [Serializable]
  public class PlayerBoostRequest : TAbstractBase, TBase {

    public short Boost { get; set; }

    public PlayerBoostRequest() {
    }

    /// <summary>
    /// Chains to the parameterless constructor first, then assigns Boost; there is no isset flag,
    /// so no other state needs setting.
    /// </summary>
    public PlayerBoostRequest(short boost) : this() {
      this.Boost = boost;
    }

    public void Read (TProtocol iprot) {
      bool isset_boost = false;
      TField field;
      iprot.ReadStructBegin();
      while (true) {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) {
          break;
        }
        switch (field.ID) {
          case 1:
            // Only an I16 field is accepted: an I32 under ID 1, for example, is skipped whole, and
            // the missing-field check then throws.
            if (field.Type == TType.I16) {
              Boost = iprot.ReadI16();
              isset_boost = true;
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
      if (!isset_boost)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
    }

    public void Write(TProtocol oprot) {
      TStruct struc = new TStruct("PlayerBoostRequest");
      oprot.WriteStructBegin(struc);
      TField field = new TField();
      field.Name = "boost";
      field.Type = TType.I16;
      field.ID = 1;
      oprot.WriteFieldBegin(field);
      // Boost is always written, including zero, since a short has no absent state here.
      oprot.WriteI16(Boost);
      oprot.WriteFieldEnd();
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    public override string ToString() {
      StringBuilder __sb = new StringBuilder("PlayerBoostRequest(");
      __sb.Append("Boost: ");
      __sb.Append(this.Boost);
      __sb.Append(")");
      return __sb.ToString();
    }
  }
}
