/*
 * A fieldless Thrift struct used only as a signal. Write produces just the struct frame and the
 * stop marker. Read consumes and discards any fields it finds and has no required-field check, so
 * it never reports missing data.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Thrift;
using Thrift.Protocol;

namespace TaltaDor.Game {
  [Serializable]
  public class SpectateGameResponse : TAbstractBase, TBase {

    public SpectateGameResponse() {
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

    /// <summary>
    /// There are no fields to write, so every instance serializes identically.
    /// </summary>
    public void Write(TProtocol oprot) {
      TStruct struc = new TStruct("SpectateGameResponse");
      oprot.WriteStructBegin(struc);
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    public override string ToString() {
      StringBuilder __sb = new StringBuilder("SpectateGameResponse(");
      __sb.Append(")");
      return __sb.ToString();
    }
  }
}
