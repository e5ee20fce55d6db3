/*
 * Turns a request carrying a required list of string squad entries to and from a Thrift struct in
 * which the list is field 1. Read allocates a new list, reads the element count from the list
 * header, and then reads that many strings. Write emits a header with String element type and the
 * current count, followed by each entry in list order. An empty list still counts as present, but
 * a missing field makes Read throw.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Thrift;
using Thrift.Protocol;

namespace TaltaDor.Profile {
  [Serializable]
  public class SetSquadRequest : TAbstractBase, TBase {

    public List<string> Squad { get; set; }

    public SetSquadRequest() {
    }

    public void Read (TProtocol iprot) {
      bool isset_squad = false;
      TField field;
      iprot.ReadStructBegin();
      while (true) {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) {
          break;
        }
        switch (field.ID) {
          case 1:
            if (field.Type == TType.List) {
              {
                // Replaces any earlier list rather than appending to it. If field 1 repeats, only
                // the last list survives.
                Squad = new List<string>();
                TList _list0 = iprot.ReadListBegin();
                // The loop count comes from the list header. Example: a header count of 3 reads
                // exactly three strings and then ReadListEnd.
                for( int _i1 = 0; _i1 < _list0.Count; ++_i1)
                {
                  string _elem2 = null;
                  _elem2 = iprot.ReadString();
                  Squad.Add(_elem2);
                }
                iprot.ReadListEnd();
              }
              // Set after the whole list is read. A zero-count list still satisfies the required
              // check.
              isset_squad = true;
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
      if (!isset_squad)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
    }

    public void Write(TProtocol oprot) {
      TStruct struc = new TStruct("SetSquadRequest");
      oprot.WriteStructBegin(struc);
      TField field = new TField();
      field.Name = "squad";
      field.Type = TType.List;
      field.ID = 1;
      oprot.WriteFieldBegin(field);
      {
        // The count in the header must equal the number of strings written, because Read relies on
        // it to know where the list ends.
        oprot.WriteListBegin(new TList(TType.String, Squad.Count));
        foreach (string _iter0 in Squad)
        {
          oprot.WriteString(_iter0);
        }
        oprot.WriteListEnd();
      }
      oprot.WriteFieldEnd();
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    public override string ToString() {
      StringBuilder __sb = new StringBuilder("SetSquadRequest(");
      __sb.Append("Squad: ");
      // Appends the List object itself, whose ToString yields the type name rather than the
      // entries.
      __sb.Append(this.Squad);
      __sb.Append(")");
      return __sb.ToString();
    }
  }
}
