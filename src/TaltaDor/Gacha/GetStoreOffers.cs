/*
 * Carries a request with no fields. Read consumes and discards whatever fields arrive until the
 * stop marker, and Write emits only an empty struct, so the message type is the whole request.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Thrift;
using Thrift.Protocol;

namespace TaltaDor.Gacha {
  [Serializable]
  public class GetStoreOffers : TAbstractBase, TBase {

    public GetStoreOffers() {
    }

    public void Read (TProtocol iprot) {
      TField field;
      iprot.ReadStructBegin();
      while (true) {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) {
          break;
        }
        // Every field id lands in default and is skipped, so a sender that adds fields can still
        // be read.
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
      TStruct struc = new TStruct("GetStoreOffers");
      oprot.WriteStructBegin(struc);
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    public override string ToString() {
      StringBuilder __sb = new StringBuilder("GetStoreOffers(");
      __sb.Append(")");
      return __sb.ToString();
    }
  }
}
