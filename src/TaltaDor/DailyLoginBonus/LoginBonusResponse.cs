/*
 * A login bonus answer with two required fields, Success and LoginNumber, and an optional
 * localized message. Read stores each field whose id and type match, skips the rest, and throws
 * INVALID_DATA after the stop marker if either required field never arrived; Write always sends
 * the required pair and adds field 3 only when it is set. The Isset struct records whether
 * Loc_message was ever assigned, which the plain properties cannot show.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Thrift;
using Thrift.Protocol;

namespace TaltaDor.DailyLoginBonus {
  [Serializable]
  public class LoginBonusResponse : TAbstractBase, TBase {

    public bool Success { get; set; }

    public int LoginNumber { get; set; }

    private string _loc_message;
    public string Loc_message {
      get {
        return _loc_message;
      }
      // Any assignment marks the message as set, even of null; Write still leaves out a null
      // message because it checks both.
      set {
        __isset.loc_message = true;
        this._loc_message = value;
      }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset {
      public bool loc_message;
    }

    public LoginBonusResponse() {
    }

    public void Read (TProtocol iprot) {
      // These flags record presence, not value: a received Success of false still passes the check
      // below.
      bool isset_success = false;
      bool isset_loginNumber = false;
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
              LoginNumber = iprot.ReadI32();
              isset_loginNumber = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 3:
            if (field.Type == TType.String) {
              // Going through the property sets __isset.loc_message, so a message read from the
              // wire is written back out again.
              Loc_message = iprot.ReadString();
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
      if (!isset_loginNumber)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
    }

    public void Write(TProtocol oprot) {
      TStruct struc = new TStruct("LoginBonusResponse");
      oprot.WriteStructBegin(struc);
      TField field = new TField();
      field.Name = "success";
      field.Type = TType.Bool;
      field.ID = 1;
      oprot.WriteFieldBegin(field);
      oprot.WriteBool(Success);
      oprot.WriteFieldEnd();
      field.Name = "loginNumber";
      field.Type = TType.I32;
      field.ID = 2;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32(LoginNumber);
      oprot.WriteFieldEnd();
      // Both conditions must hold: a value put straight into _loc_message is not written, nor is a
      // null assigned through the property.
      if (Loc_message != null && __isset.loc_message) {
        field.Name = "loc_message";
        field.Type = TType.String;
        field.ID = 3;
        oprot.WriteFieldBegin(field);
        oprot.WriteString(Loc_message);
        oprot.WriteFieldEnd();
      }
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    public override string ToString() {
      StringBuilder __sb = new StringBuilder("LoginBonusResponse(");
      __sb.Append("Success: ");
      __sb.Append(this.Success);
      __sb.Append(",LoginNumber: ");
      __sb.Append(this.LoginNumber);
      __sb.Append(",Loc_message: ");
      __sb.Append(this.Loc_message);
      __sb.Append(")");
      return __sb.ToString();
    }
  }
}
