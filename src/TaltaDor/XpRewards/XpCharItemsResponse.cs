/*
 * Carries a map from string keys to 32-bit integers as required field 1 and converts it to and
 * from a Thrift protocol. Read rebuilds the map and throws if the field is absent or has a non-map
 * type. Write emits the key and value types, the count and then each pair, so XpItems must be
 * assigned first.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Thrift;
using Thrift.Protocol;

namespace TaltaDor.XpRewards {
  [Serializable]
  public class XpCharItemsResponse : TAbstractBase, TBase {

    public Dictionary<string, int> XpItems { get; set; }

    public XpCharItemsResponse() {
    }

    public void Read (TProtocol iprot) {
      bool isset_xpItems = false;
      TField field;
      iprot.ReadStructBegin();
      while (true) {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) {
          break;
        }
        switch (field.ID) {
          case 1:
            if (field.Type == TType.Map) {
              {
                // A new dictionary replaces any earlier one, so a repeated field 1 keeps only its
                // last map.
                XpItems = new Dictionary<string, int>();
                TMap _map0 = iprot.ReadMapBegin();
                for( int _i1 = 0; _i1 < _map0.Count; ++_i1)
                {
                  string _key2;
                  int _val3;
                  _key2 = iprot.ReadString();
                  _val3 = iprot.ReadI32();
                  // Duplicate keys overwrite: pairs ("a",5) then ("a",7) leave XpItems["a"] = 7.
                  XpItems[_key2] = _val3;
                }
                iprot.ReadMapEnd();
              }
              isset_xpItems = true;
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
      if (!isset_xpItems)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
    }

    public void Write(TProtocol oprot) {
      TStruct struc = new TStruct("XpCharItemsResponse");
      oprot.WriteStructBegin(struc);
      TField field = new TField();
      field.Name = "xpItems";
      field.Type = TType.Map;
      field.ID = 1;
      oprot.WriteFieldBegin(field);
      {
        // The header declares String keys and I32 values with the current count. An empty map
        // writes count 0 and no pairs.
        oprot.WriteMapBegin(new TMap(TType.String, TType.I32, XpItems.Count));
        foreach (string _iter0 in XpItems.Keys)
        {
          oprot.WriteString(_iter0);
          oprot.WriteI32(XpItems[_iter0]);
        }
        oprot.WriteMapEnd();
      }
      oprot.WriteFieldEnd();
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    public override string ToString() {
      StringBuilder __sb = new StringBuilder("XpCharItemsResponse(");
      __sb.Append("XpItems: ");
      __sb.Append(this.XpItems);
      __sb.Append(")");
      return __sb.ToString();
    }
  }
}
