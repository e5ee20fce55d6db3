/*
 * Carries the result of a notifications request as a Thrift struct: a required Success flag (field
 * 1) and an optional list of Notification structs (field 2). Read decodes each list element by
 * calling Notification.Read on a new instance, and throws after the struct ends if Success never
 * arrived. Write emits the list only when it is non-null and flagged, writing each element through
 * Notification.Write. ToDebugString differs from ToString by expanding each message through
 * Notification.ToDebugString.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Thrift;
using Thrift.Protocol;

namespace TaltaDor.Profile {
  [Serializable]
  public class GetNotificationsResponse : TAbstractBase, TBase {

    /// <summary>
    /// Required field 1; as a plain auto-property it has no isset flag and is always written.
    /// </summary>
    public bool Success { get; set; }

    private List<Notification> _messages;
    public List<Notification> Messages {
      get {
        return _messages;
      }
      // Raises __isset.messages on any assignment, null included; Write still omits the list while
      // it is null.
      set {
        __isset.messages = true;
        this._messages = value;
      }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset {
      public bool messages;
    }

    public GetNotificationsResponse() {
    }

    public GetNotificationsResponse(bool success) : this()
    {
      this.Success = success;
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
            if (field.Type == TType.List) {
              {
                // A new list replaces any earlier value, and each element's own Read throws if
                // that notification lacks its required fields.
                Messages = new List<Notification>();
                TList _list8 = iprot.ReadListBegin();
                for( int _i9 = 0; _i9 < _list8.Count; ++_i9)
                {
                  Notification _elem10 = new Notification();
                  _elem10 = new Notification();
                  _elem10.Read(iprot);
                  Messages.Add(_elem10);
                }
                iprot.ReadListEnd();
              }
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
      // This check runs only after the whole struct is consumed, so a missing or mistyped field 1
      // fails here even when messages were read.
      if (!isset_success)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
    }

    public void Write(TProtocol oprot) {
      TStruct struc = new TStruct("GetNotificationsResponse");
      oprot.WriteStructBegin(struc);
      TField field = new TField();
      field.Name = "success";
      field.Type = TType.Bool;
      field.ID = 1;
      oprot.WriteFieldBegin(field);
      oprot.WriteBool(Success);
      oprot.WriteFieldEnd();
      // Both conditions must hold, so a response built with the constructor sends just the Success
      // flag.
      if (Messages != null && __isset.messages) {
        field.Name = "messages";
        field.Type = TType.List;
        field.ID = 2;
        oprot.WriteFieldBegin(field);
        {
          oprot.WriteListBegin(new TList(TType.Struct, Messages.Count));
          foreach (Notification _iter11 in Messages)
          {
            _iter11.Write(oprot);
          }
          oprot.WriteListEnd();
        }
        oprot.WriteFieldEnd();
      }
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    public override string ToString() {
      StringBuilder __sb = new StringBuilder("GetNotificationsResponse(");
      __sb.Append("Success: ");
      __sb.Append(this.Success);
      __sb.Append(",Messages: ");
      __sb.Append(this.Messages);
      __sb.Append(")");
      return __sb.ToString();
    }

		public string ToDebugString()
		{
			StringBuilder __sb = new StringBuilder("GetNotificationsResponse(");
			__sb.Append("Success: ");
			__sb.Append(this.Success);
			__sb.Append(",Messages: ");
			// A null list prints as <null>; otherwise the messages' debug strings are joined with
			// commas.
			__sb.Append(Messages == null ? "<null>" : string.Join(", ", Messages.ConvertAll(it => it.ToDebugString()).ToArray()));
			__sb.Append(")");
			return __sb.ToString();
		}
  }

}
