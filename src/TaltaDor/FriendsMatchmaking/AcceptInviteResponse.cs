/*
 * Reports the result of accepting an invite: a required success flag and an optional Status
 * struct. Read throws if the flag is absent and leaves Status null when field 2 is missing. Write
 * always sends the flag, and sends Status only when it was assigned through its setter and is
 * non-null. The Status setter and __isset.status together decide what goes out.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Thrift;
using Thrift.Protocol;

namespace TaltaDor.FriendsMatchmaking {
  [Serializable]
  public class AcceptInviteResponse : TAbstractBase, TBase {

    public bool Success { get; set; }

    private Status _status;
    public Status Status {
      get {
        return _status;
      }
      set {
        // Set for any assignment, including null; the null check in Write still keeps a null
        // Status off the wire.
        __isset.status = true;
        this._status = value;
      }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset {
      public bool status;
    }

    public AcceptInviteResponse() {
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
            if (field.Type == TType.Struct) {
              // Goes through the setter, so a received Status is marked and would be sent again if
              // this object were written back.
              Status = new Status();
              Status.Read(iprot);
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
      TStruct struc = new TStruct("AcceptInviteResponse");
      oprot.WriteStructBegin(struc);
      TField field = new TField();
      field.Name = "success";
      field.Type = TType.Bool;
      field.ID = 1;
      oprot.WriteFieldBegin(field);
      oprot.WriteBool(Success);
      oprot.WriteFieldEnd();
      // Clearing the public __isset.status suppresses a present Status. On the read side no flag
      // records a missing one, so test Status for null.
      if (Status != null && __isset.status) {
        field.Name = "status";
        field.Type = TType.Struct;
        field.ID = 2;
        oprot.WriteFieldBegin(field);
        Status.Write(oprot);
        oprot.WriteFieldEnd();
      }
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    public override string ToString() {
      StringBuilder __sb = new StringBuilder("AcceptInviteResponse(");
      __sb.Append("Success: ");
      __sb.Append(this.Success);
      __sb.Append(",Status: ");
      __sb.Append(this.Status == null ? "<null>" : this.Status.ToString());
      __sb.Append(")");
      return __sb.ToString();
    }
  }
}
