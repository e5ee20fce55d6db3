/*
 * Serializes a currency entry as a Thrift struct. CurrencyId (id 1, string) and Value (id 2, i32)
 * are required, while LastUpdate (id 3, i64) and Refills (id 4, i32) are optional. The optional
 * properties record presence in __isset through their setters, and Write emits them only when
 * flagged. Read assigns them through those setters, so fields absent on input stay absent on
 * output.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Thrift;
using Thrift.Protocol;

namespace TaltaDor.Profile {
  [Serializable]
  public class CurrencyValue : TAbstractBase, TBase {

    public string CurrencyId { get; set; }

    public int Value { get; set; }

    private long _lastUpdate;
    public long LastUpdate {
      get {
        return _lastUpdate;
      }
      set {
        // Any assignment marks the field present, including 0, so an explicit zero is still
        // written.
        __isset.lastUpdate = true;
        this._lastUpdate = value;
      }
    }

    private int _refills;
    public int Refills {
      get {
        return _refills;
      }
      set {
        __isset.refills = true;
        this._refills = value;
      }
    }

    /// <summary>
    /// Both flags start false in a new instance; clearing one by hand keeps the field off the wire
    /// while its value stays readable.
    /// </summary>
    public Isset __isset;
    [Serializable]
    public struct Isset {
      public bool lastUpdate;
      public bool refills;
    }

    public CurrencyValue() {
    }

    public void Read (TProtocol iprot) {
      bool isset_currencyId = false;
      // Only fields 1 and 2 get local flags; fields 3 and 4 may be absent without error.
      bool isset_value = false;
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
              CurrencyId = iprot.ReadString();
              isset_currencyId = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 2:
            if (field.Type == TType.I32) {
              Value = iprot.ReadI32();
              isset_value = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 3:
            if (field.Type == TType.I64) {
              // Set through the property, which raises __isset.lastUpdate.
              LastUpdate = iprot.ReadI64();
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 4:
            if (field.Type == TType.I32) {
              Refills = iprot.ReadI32();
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
      // CurrencyId is checked before Value, and either gap throws INVALID_DATA once the struct has
      // been consumed.
      if (!isset_currencyId)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_value)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
    }

    public void Write(TProtocol oprot) {
      TStruct struc = new TStruct("CurrencyValue");
      oprot.WriteStructBegin(struc);
      TField field = new TField();
      field.Name = "currencyId";
      field.Type = TType.String;
      field.ID = 1;
      oprot.WriteFieldBegin(field);
      oprot.WriteString(CurrencyId);
      oprot.WriteFieldEnd();
      field.Name = "value";
      field.Type = TType.I32;
      field.ID = 2;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32(Value);
      oprot.WriteFieldEnd();
      // Example: after Read of a struct with ids 1, 2 and 4, only refills is flagged, so Write
      // emits ids 1, 2 and 4 and omits 3.
      if (__isset.lastUpdate) {
        field.Name = "lastUpdate";
        field.Type = TType.I64;
        field.ID = 3;
        oprot.WriteFieldBegin(field);
        oprot.WriteI64(LastUpdate);
        oprot.WriteFieldEnd();
      }
      if (__isset.refills) {
        field.Name = "refills";
        field.Type = TType.I32;
        field.ID = 4;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32(Refills);
        oprot.WriteFieldEnd();
      }
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    public override string ToString() {
      StringBuilder __sb = new StringBuilder("CurrencyValue(");
      __sb.Append("CurrencyId: ");
      __sb.Append(this.CurrencyId);
      __sb.Append(",Value: ");
      __sb.Append(this.Value);
      __sb.Append(",LastUpdate: ");
      // Unset optional fields print their defaults, 0, so the text output cannot tell an absent
      // field from a zero.
      __sb.Append(this.LastUpdate);
      __sb.Append(",Refills: ");
      __sb.Append(this.Refills);
      __sb.Append(")");
      return __sb.ToString();
    }
  }
}
