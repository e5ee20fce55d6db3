/*
 * Holds a mission's id, its start and end times, a progress percentage and an optional
 * string-to-int map WaveProgress, with Thrift Read and Write. Read accepts fields in any order and
 * skips unknown IDs and mismatched types. Once the struct ends, it throws if any of fields 1 to 4
 * was absent. Write always emits those four, and adds field 5 only when WaveProgress is non-null
 * and has been assigned through its setter.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Thrift;
using Thrift.Protocol;

namespace TaltaDor.Game {
  [Serializable]
  public class GameInfo : TAbstractBase, TBase {

    public string MissionId { get; set; }

    public long StartTime { get; set; }

    public long EndTime { get; set; }

    public int ProgressPercent { get; set; }

    private Dictionary<string, int> _waveProgress;
    public Dictionary<string, int> WaveProgress {
      get {
        return _waveProgress;
      }
      set {
        // The flag records assignment, not content: setting null still sets it, which is why Write
        // also checks for null.
        __isset.waveProgress = true;
        this._waveProgress = value;
      }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset {
      public bool waveProgress;
    }

    public GameInfo() {
    }

    public void Read (TProtocol iprot) {
      // One local flag per required field; they start false on every call and decide whether the
      // read is accepted.
      bool isset_missionId = false;
      bool isset_startTime = false;
      bool isset_endTime = false;
      bool isset_progressPercent = false;
      TField field;
      iprot.ReadStructBegin();
      while (true) {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) {
          break;
        }
        switch (field.ID) {
          case 1:
            if (field.Type == TType.String) {
              MissionId = iprot.ReadString();
              isset_missionId = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 2:
            if (field.Type == TType.I64) {
              StartTime = iprot.ReadI64();
              isset_startTime = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 3:
            if (field.Type == TType.I64) {
              EndTime = iprot.ReadI64();
              isset_endTime = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 4:
            if (field.Type == TType.I32) {
              ProgressPercent = iprot.ReadI32();
              isset_progressPercent = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 5:
            if (field.Type == TType.Map) {
              {
                // A fresh dictionary replaces any earlier one. Duplicate keys within the map keep
                // the last value, because the indexer overwrites where Add would throw.
                WaveProgress = new Dictionary<string, int>();
                TMap _map0 = iprot.ReadMapBegin();
                for( int _i1 = 0; _i1 < _map0.Count; ++_i1)
                {
                  string _key2;
                  int _val3;
                  _key2 = iprot.ReadString();
                  _val3 = iprot.ReadI32();
                  WaveProgress[_key2] = _val3;
                }
                iprot.ReadMapEnd();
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
      // Read only assigns the fields it finds, so on a reused instance an absent field 5 leaves
      // the earlier map and its flag in place. These required checks run after the whole struct
      // has been consumed.
      if (!isset_missionId)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_startTime)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_endTime)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_progressPercent)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
    }

    public void Write(TProtocol oprot) {
      TStruct struc = new TStruct("GameInfo");
      oprot.WriteStructBegin(struc);
      TField field = new TField();
      field.Name = "missionId";
      field.Type = TType.String;
      field.ID = 1;
      oprot.WriteFieldBegin(field);
      oprot.WriteString(MissionId);
      oprot.WriteFieldEnd();
      field.Name = "startTime";
      field.Type = TType.I64;
      field.ID = 2;
      oprot.WriteFieldBegin(field);
      oprot.WriteI64(StartTime);
      oprot.WriteFieldEnd();
      field.Name = "endTime";
      field.Type = TType.I64;
      field.ID = 3;
      oprot.WriteFieldBegin(field);
      oprot.WriteI64(EndTime);
      oprot.WriteFieldEnd();
      field.Name = "progressPercent";
      field.Type = TType.I32;
      field.ID = 4;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32(ProgressPercent);
      oprot.WriteFieldEnd();
      // Example: on a new instance read from a struct with no field 5, the flag is false and the
      // map is null, so the struct written back also has no field 5.
      if (WaveProgress != null && __isset.waveProgress) {
        field.Name = "waveProgress";
        field.Type = TType.Map;
        field.ID = 5;
        oprot.WriteFieldBegin(field);
        {
          // Entries go out in the dictionary's key enumeration order; Read rebuilds the map
          // whatever that order is.
          oprot.WriteMapBegin(new TMap(TType.String, TType.I32, WaveProgress.Count));
          foreach (string _iter0 in WaveProgress.Keys)
          {
            oprot.WriteString(_iter0);
            oprot.WriteI32(WaveProgress[_iter0]);
          }
          oprot.WriteMapEnd();
        }
        oprot.WriteFieldEnd();
      }
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    public override string ToString() {
      StringBuilder __sb = new StringBuilder("GameInfo(");
      __sb.Append("MissionId: ");
      __sb.Append(this.MissionId);
      __sb.Append(",StartTime: ");
      __sb.Append(this.StartTime);
      __sb.Append(",EndTime: ");
      __sb.Append(this.EndTime);
      __sb.Append(",ProgressPercent: ");
      __sb.Append(this.ProgressPercent);
      __sb.Append(",WaveProgress: ");
      // A dictionary appended this way shows its type name rather than its entries.
      __sb.Append(this.WaveProgress);
      __sb.Append(")");
      return __sb.ToString();
    }
  }
}
