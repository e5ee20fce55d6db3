/*
 * Holds a map from displayed character stat to a double value and moves it to and from a Thrift
 * protocol under field id 2, the only field Read accepts. TryGetStat lets callers read one entry
 * as a float.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Thrift;
using Thrift.Protocol;

namespace TaltaDor.DataModel {
  [Serializable]
  public class SuitAdvertisingStats : TAbstractBase, TBase {

    public Dictionary<TaltaDor.Common.DisplayedCharacterStat, double> Stats { get; set; }

    /// <summary>
    /// Stats must be non-null. When the key is missing, TryGetValue leaves rawValue at 0, so value
    /// becomes 0f and the result is false. When the key is present the double is narrowed, so 0.1
    /// comes back as the nearest float, about 0.1000000015.
    /// </summary>
    public bool TryGetStat(TaltaDor.Common.DisplayedCharacterStat key, out float value) {
      double rawValue;
      bool found = Stats.TryGetValue(key, out rawValue);
      value = (float)rawValue;
      return found;
    }

    public SuitAdvertisingStats() {
    }

    public void Read (TProtocol iprot) {
      bool isset_stats = false;
      TField field;
      iprot.ReadStructBegin();
      while (true) {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) {
          break;
        }
        switch (field.ID) {
          case 2:
            if (field.Type == TType.Map) {
              {
                Stats = new Dictionary<TaltaDor.Common.DisplayedCharacterStat, double>();
                TMap _map0 = iprot.ReadMapBegin();
                for( int _i1 = 0; _i1 < _map0.Count; ++_i1)
                {
                  TaltaDor.Common.DisplayedCharacterStat _key2;
                  double _val3;
                  // Keys arrive as plain ints and are cast to the enum without checking that a
                  // member exists for them.
                  _key2 = (TaltaDor.Common.DisplayedCharacterStat)iprot.ReadI32();
                  _val3 = iprot.ReadDouble();
                  // The indexer, not Add, stores the pair, so a repeated key keeps its last value
                  // instead of throwing, and Stats.Count can end below the count the map header
                  // gave.
                  Stats[_key2] = _val3;
                }
                iprot.ReadMapEnd();
              }
              isset_stats = true;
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
      if (!isset_stats)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
    }

    public void Write(TProtocol oprot) {
      TStruct struc = new TStruct("SuitAdvertisingStats");
      oprot.WriteStructBegin(struc);
      TField field = new TField();
      field.Name = "stats";
      field.Type = TType.Map;
      field.ID = 2;
      oprot.WriteFieldBegin(field);
      {
        oprot.WriteMapBegin(new TMap(TType.I32, TType.Double, Stats.Count));
        foreach (TaltaDor.Common.DisplayedCharacterStat _iter0 in Stats.Keys)
        {
          oprot.WriteI32((int)_iter0);
          oprot.WriteDouble(Stats[_iter0]);
        }
        oprot.WriteMapEnd();
      }
      oprot.WriteFieldEnd();
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    public override string ToString() {
      StringBuilder __sb = new StringBuilder("SuitAdvertisingStats(");
      __sb.Append("Stats: ");
      __sb.Append(this.Stats);
      __sb.Append(")");
      return __sb.ToString();
    }
  }
}
