/*
 * Handles an empty Thrift struct. Write sends only the Stop marker, Read skips every field it
 * meets until Stop and never throws for missing data, and ToString yields "StartGameResponse()".
 */
using System;
using System.Collections.Generic;
using System.Text;
using Thrift;
using Thrift.Protocol;

namespace TaltaDor.FriendsMatchmaking {
  [Serializable]
  public class StartGameResponse : TAbstractBase, TBase {

    public StartGameResponse() {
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
          // With no known fields, every id lands here and is skipped by its type, keeping the
          // stream aligned for whatever follows.
          default:
            TProtocolUtil.Skip(iprot, field.Type);
            break;
        }
        iprot.ReadFieldEnd();
      }
      iprot.ReadStructEnd();
    }

    public void Write(TProtocol oprot) {
      TStruct struc = new TStruct("StartGameResponse");
      oprot.WriteStructBegin(struc);
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    public override string ToString() {
      StringBuilder __sb = new StringBuilder("StartGameResponse(");
      __sb.Append(")");
      return __sb.ToString();
    }
  }
}
