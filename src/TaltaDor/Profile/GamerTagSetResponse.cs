/*
 * Carries the outcome of a gamer tag change as a Thrift struct: a required success flag and three
 * optional strings for the tag, a message code and a message parameter. Each optional string sits
 * behind a property whose setter raises its flag in the public __isset struct, and Read assigns
 * through those setters, so a field present on the wire ends up flagged. Write emits field 1 every
 * time and each optional field only when it is both flagged and non-null. Read's own check fails
 * only when success is missing.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Thrift;
using Thrift.Protocol;

namespace TaltaDor.Profile {
  [Serializable]
  public class GamerTagSetResponse : TAbstractBase, TBase {

    public bool Success { get; set; }

    private string _gamerTag;
    public string GamerTag {
      get {
        return _gamerTag;
      }
      set {
        __isset.gamerTag = true;
        this._gamerTag = value;
      }
    }

    private string _msgCode;
    public string MsgCode {
      get {
        return _msgCode;
      }
      set {
        __isset.msgCode = true;
        this._msgCode = value;
      }
    }

    private string _msgParameter;
    public string MsgParameter {
      get {
        return _msgParameter;
      }
      set {
        __isset.msgParameter = true;
        this._msgParameter = value;
      }
    }

    /// <summary>
    /// Flags start false and are raised by the setters; nothing in this class lowers them.
    /// Assigning null raises a flag too, yet Write still omits that field because it also checks
    /// for null.
    /// </summary>
    public Isset __isset;
    [Serializable]
    public struct Isset {
      public bool gamerTag;
      public bool msgCode;
      public bool msgParameter;
    }

    public GamerTagSetResponse() {
    }

    /// <summary>
    /// Only success is tracked locally; a missing optional field leaves its property and flag as
    /// they were before the call, so reading into a reused object can keep an earlier value.
    /// </summary>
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
            if (field.Type == TType.String) {
              GamerTag = iprot.ReadString();
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 3:
            if (field.Type == TType.String) {
              MsgCode = iprot.ReadString();
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 4:
            if (field.Type == TType.String) {
              MsgParameter = iprot.ReadString();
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
      TStruct struc = new TStruct("GamerTagSetResponse");
      oprot.WriteStructBegin(struc);
      TField field = new TField();
      field.Name = "success";
      field.Type = TType.Bool;
      field.ID = 1;
      oprot.WriteFieldBegin(field);
      oprot.WriteBool(Success);
      oprot.WriteFieldEnd();
      // For example, a response read with only fields 1 and 3 writes success and msgCode, and
      // nothing for ids 2 and 4.
      if (GamerTag != null && __isset.gamerTag) {
        field.Name = "gamerTag";
        field.Type = TType.String;
        field.ID = 2;
        oprot.WriteFieldBegin(field);
        oprot.WriteString(GamerTag);
        oprot.WriteFieldEnd();
      }
      if (MsgCode != null && __isset.msgCode) {
        field.Name = "msgCode";
        field.Type = TType.String;
        field.ID = 3;
        oprot.WriteFieldBegin(field);
        oprot.WriteString(MsgCode);
        oprot.WriteFieldEnd();
      }
      if (MsgParameter != null && __isset.msgParameter) {
        field.Name = "msgParameter";
        field.Type = TType.String;
        field.ID = 4;
        oprot.WriteFieldBegin(field);
        oprot.WriteString(MsgParameter);
        oprot.WriteFieldEnd();
      }
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    /// <summary>
    /// A null optional string appends nothing after its label.
    /// </summary>
    public override string ToString() {
      StringBuilder __sb = new StringBuilder("GamerTagSetResponse(");
      __sb.Append("Success: ");
      __sb.Append(this.Success);
      __sb.Append(",GamerTag: ");
      __sb.Append(this.GamerTag);
      __sb.Append(",MsgCode: ");
      __sb.Append(this.MsgCode);
      __sb.Append(",MsgParameter: ");
      __sb.Append(this.MsgParameter);
      __sb.Append(")");
      return __sb.ToString();
    }
  }
}
