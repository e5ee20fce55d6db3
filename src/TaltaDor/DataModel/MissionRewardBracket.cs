/*
 * Holds one required list of 32-bit integers, RankEP, and moves it to and from a Thrift protocol.
 * Read accepts fields in any order, skips the ones it does not know, and throws when field 2 never
 * arrived. Write always emits field 2 and then a stop marker, so its output reads back. Model.Read
 * fills its MissionRewardBrackets map by calling Read once per entry.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Thrift;
using Thrift.Protocol;

namespace TaltaDor.DataModel {
  [Serializable]
  public class MissionRewardBracket : TAbstractBase, TBase {

    public List<int> RankEP { get; set; }

    public MissionRewardBracket() {
    }

    public void Read (TProtocol iprot) {
      // Set only when field 2 arrives as a list. An empty list still counts, so an empty RankEP is
      // valid while a missing one is not.
      bool isset_rankEP = false;
      TField field;
      iprot.ReadStructBegin();
      while (true) {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) {
          break;
        }
        switch (field.ID) {
          case 2:
            // A field 2 of any other wire type is skipped rather than read. That leaves the flag
            // false, and Read throws at the end.
            if (field.Type == TType.List) {
              {
                RankEP = new List<int>();
                TList _list0 = iprot.ReadListBegin();
                for( int _i1 = 0; _i1 < _list0.Count; ++_i1)
                {
                  int _elem2 = 0;
                  _elem2 = iprot.ReadI32();
                  RankEP.Add(_elem2);
                }
                iprot.ReadListEnd();
              }
              isset_rankEP = true;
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
      if (!isset_rankEP)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
    }

    public void Write(TProtocol oprot) {
      TStruct struc = new TStruct("MissionRewardBracket");
      oprot.WriteStructBegin(struc);
      TField field = new TField();
      field.Name = "rankEP";
      field.Type = TType.List;
      field.ID = 2;
      oprot.WriteFieldBegin(field);
      {
        // RankEP must be non-null here, since its Count goes into the list header before the
        // elements.
        oprot.WriteListBegin(new TList(TType.I32, RankEP.Count));
        foreach (int _iter0 in RankEP)
        {
          oprot.WriteI32(_iter0);
        }
        oprot.WriteListEnd();
      }
      oprot.WriteFieldEnd();
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    public override string ToString() {
      StringBuilder __sb = new StringBuilder("MissionRewardBracket(");
      __sb.Append("RankEP: ");
      // A list appends through its own ToString, which gives the type name rather than the ranks.
      __sb.Append(this.RankEP);
      __sb.Append(")");
      return __sb.ToString();
    }
  }
}
