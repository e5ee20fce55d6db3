/*
 * A Thrift message with no fields, type 3 in the module's MessageType. Read skips every field it
 * meets up to the stop marker, so a sender with extra fields is still accepted, and Write sends
 * only the stop marker, so ToString always gives "ClaimLoginBonusRequest()".
 */
using System;
using System.Collections.Generic;
using System.Text;
using Thrift;
using Thrift.Protocol;

namespace TaltaDor.DailyLoginBonus {
  [Serializable]
  public class ClaimLoginBonusRequest : TAbstractBase, TBase {

    public ClaimLoginBonusRequest() {
    }

    public void Read (TProtocol iprot) {
      TField field;
      iprot.ReadStructBegin();
      while (true) {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) {
          break;
        }
        switch (field.ID) {
          default:
            TProtocolUtil.Skip(iprot, field.Type);
            break;
        }
        iprot.ReadFieldEnd();
      }
      iprot.ReadStructEnd();
    }

    public void Write(TProtocol oprot) {
      TStruct struc = new TStruct("ClaimLoginBonusRequest");
      oprot.WriteStructBegin(struc);
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    public override string ToString() {
      StringBuilder __sb = new StringBuilder("ClaimLoginBonusRequest(");
      __sb.Append(")");
      return __sb.ToString();
    }
  }
}
