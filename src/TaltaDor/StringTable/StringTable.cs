/*
 * Holds a string-to-string map as Thrift field 1 and serializes it in both directions. Read builds
 * a new dictionary entry by entry and throws when the map field never arrives. Write emits the
 * size and then each key followed by its value, so Table must be assigned before Write.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Thrift;
using Thrift.Protocol;

namespace TaltaDor.StringTable {
  [Serializable]
  public class StringTable : TAbstractBase, TBase {

    public Dictionary<string, string> Table { get; set; }

    public StringTable() {
    }

    public void Read (TProtocol iprot) {
      bool isset_table = false;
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
                Table = new Dictionary<string, string>();
                TMap _map0 = iprot.ReadMapBegin();
                // Each entry is a key string then a value string, read in that order. The count
                // comes from the map header.
                for( int _i1 = 0; _i1 < _map0.Count; ++_i1)
                {
                  string _key2;
                  string _val3;
                  _key2 = iprot.ReadString();
                  _val3 = iprot.ReadString();
                  // Indexer assignment rather than Add means a duplicate key in the stream
                  // overwrites the earlier one: entries (a,1),(a,2) leave Table["a"] = "2" and
                  // raise no exception.
                  Table[_key2] = _val3;
                }
                iprot.ReadMapEnd();
              }
              isset_table = true;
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
      if (!isset_table)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
    }

    public void Write(TProtocol oprot) {
      TStruct struc = new TStruct("StringTable");
      oprot.WriteStructBegin(struc);
      TField field = new TField();
      field.Name = "table";
      field.Type = TType.Map;
      field.ID = 1;
      oprot.WriteFieldBegin(field);
      {
        oprot.WriteMapBegin(new TMap(TType.String, TType.String, Table.Count));
        // Enumerates the keys and looks up each value. The order of pairs follows the dictionary's
        // enumeration order.
        foreach (string _iter0 in Table.Keys)
        {
          oprot.WriteString(_iter0);
          oprot.WriteString(Table[_iter0]);
        }
        oprot.WriteMapEnd();
      }
      oprot.WriteFieldEnd();
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    public override string ToString() {
      StringBuilder __sb = new StringBuilder("StringTable(");
      __sb.Append("Table: ");
      __sb.Append(this.Table);
      __sb.Append(")");
      return __sb.ToString();
    }
  }
}
