/*
 * Outcome message with a required Success flag (field 1), an optional XpRewarded integer (field 2)
 * and an optional Error string (field 3). The optional setters mark __isset flags that Write
 * consults. Read assigns the optional fields through those setters, so a decoded result writes
 * back the same optional fields it received. Read throws when Success is absent or not a bool.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Thrift;
using Thrift.Protocol;

namespace TaltaDor.XpRewards {
  [Serializable]
  public class XpCharItemsSpendResult : TAbstractBase, TBase {

    public bool Success { get; set; }

    private int _xpRewarded;
    public int XpRewarded {
      get {
        return _xpRewarded;
      }
      set {
        __isset.xpRewarded = true;
        this._xpRewarded = value;
      }
    }

    private string _error;
    public string Error {
      get {
        return _error;
      }
      set {
        __isset.error = true;
        this._error = value;
      }
    }

    /// <summary>
    /// Because XpRewarded is an int, only its flag tells an explicit 0 from a field never set.
    /// Error also has a null check in Write.
    /// </summary>
    public Isset __isset;
    [Serializable]
    public struct Isset {
      public bool xpRewarded;
      public bool error;
    }

    public XpCharItemsSpendResult() {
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
            if (field.Type == TType.I32) {
              // Assigning through the property sets __isset.xpRewarded. When field 2 is absent,
              // the value stays 0 and the flag stays false.
              XpRewarded = iprot.ReadI32();
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 3:
            if (field.Type == TType.String) {
              Error = iprot.ReadString();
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
      TStruct struc = new TStruct("XpCharItemsSpendResult");
      oprot.WriteStructBegin(struc);
      TField field = new TField();
      field.Name = "success";
      field.Type = TType.Bool;
      field.ID = 1;
      oprot.WriteFieldBegin(field);
      oprot.WriteBool(Success);
      oprot.WriteFieldEnd();
      // Only the flag is checked: XpRewarded = 0 assigned explicitly writes field 2 with value 0,
      // while an unassigned result omits it.
      if (__isset.xpRewarded) {
        field.Name = "xpRewarded";
        field.Type = TType.I32;
        field.ID = 2;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32(XpRewarded);
        oprot.WriteFieldEnd();
      }
      // Error needs both a non-null value and the flag. Assigning null sets the flag but still
      // omits field 3.
      if (Error != null && __isset.error) {
        field.Name = "error";
        field.Type = TType.String;
        field.ID = 3;
        oprot.WriteFieldBegin(field);
        oprot.WriteString(Error);
        oprot.WriteFieldEnd();
      }
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    public override string ToString() {
      StringBuilder __sb = new StringBuilder("XpCharItemsSpendResult(");
      __sb.Append("Success: ");
      __sb.Append(this.Success);
      __sb.Append(",XpRewarded: ");
      // Prints XpRewarded and Error whether or not they were set, so an unset XpRewarded shows as
      // 0.
      __sb.Append(this.XpRewarded);
      __sb.Append(",Error: ");
      __sb.Append(this.Error);
      __sb.Append(")");
      return __sb.ToString();
    }
  }
}
