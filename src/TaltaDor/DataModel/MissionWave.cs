/*
 * Carries the settings for one wave: group and wave IDs, a list of entity type IDs, three integer
 * counts, a spawn target string, spawn and wave kinds as enums, and four optional strings, all
 * read and written with Thrift. Nine fields are required and are checked after Read's loop. Each
 * of the four optional strings has a flag in the public __isset struct; its property setter sets
 * the flag, and Write checks it together with a null test. Write emits fields in ascending ID
 * order, so the required WaveType (ID 13) goes after the optional fields 9 to 12.
 */
namespace TaltaDor.DataModel
{
  using System;
  using System.Collections.Generic;
  using System.Text;
  using Thrift;
  using Thrift.Collections;
  using Thrift.Protocol;
  using Thrift.Transport;

  [Serializable]
  public class MissionWave : TAbstractBase, TBase
  {
    /// <summary>
    /// Backing stores for the four optional strings. Only their properties touch them, which keeps
    /// each __isset flag matched to its value.
    /// </summary>
    private string _waveAnnouncement;
    private string _waveAnnouncePortrait;
    private string _progressAtlas;
    private string _progressIcon;
    /// <summary>
    /// Presence flags for fields 9 to 12. It is a public struct field, so a flag can be set or
    /// cleared directly without going through the setters.
    /// </summary>
    public Isset __isset;
    [Serializable]
    public struct Isset {
      public bool waveAnnouncement;
      public bool waveAnnouncePortrait;
      public bool progressAtlas;
      public bool progressIcon;
    }

    public MissionWave() {
    }

    /// <summary>
    /// Fills the nine required fields. The list is stored by reference, so later changes the caller
    /// makes to it show up in what Write sends.
    /// </summary>
    public MissionWave(string waveGroupId, string waveId, List<string> entityTypeIds, int unitCount, int spawnCount, int spawnFrequency, string spawnTarget, SpawnType spawnType, WaveType waveType) : this() {
      this.WaveGroupId = waveGroupId;
      this.WaveId = waveId;
      this.EntityTypeIds = entityTypeIds;
      this.UnitCount = unitCount;
      this.SpawnCount = spawnCount;
      this.SpawnFrequency = spawnFrequency;
      this.SpawnTarget = spawnTarget;
      this.SpawnType = spawnType;
      this.WaveType = waveType;
    }

    public string WaveGroupId { get; set; }

    public string WaveId { get; set; }

    /// <summary>
    /// Required. Write reads its Count, so it must be non-null before Write is called.
    /// </summary>
    public List<string> EntityTypeIds { get; set; }

    public int UnitCount { get; set; }

    public int SpawnCount { get; set; }

    public int SpawnFrequency { get; set; }

    public string SpawnTarget { get; set; }

    public SpawnType SpawnType { get; set; }

    /// <summary>
    /// Each of the four optional string properties sets its __isset flag on any assignment, null
    /// included. Write requires both the flag and a non-null value, so assigning null leaves the
    /// field unsent.
    /// </summary>
    public string WaveAnnouncement
    {
      get
      {
        return _waveAnnouncement;
      }
      set
      {
        __isset.waveAnnouncement = true;
        this._waveAnnouncement = value;
      }
    }

    public string WaveAnnouncePortrait
    {
      get
      {
        return _waveAnnouncePortrait;
      }
      set
      {
        __isset.waveAnnouncePortrait = true;
        this._waveAnnouncePortrait = value;
      }
    }

    public string ProgressAtlas
    {
      get
      {
        return _progressAtlas;
      }
      set
      {
        __isset.progressAtlas = true;
        this._progressAtlas = value;
      }
    }

    public string ProgressIcon
    {
      get
      {
        return _progressIcon;
      }
      set
      {
        __isset.progressIcon = true;
        this._progressIcon = value;
      }
    }

    /// <summary>
    /// Required, with wire ID 13, even though it is declared after the optional properties.
    /// </summary>
    public WaveType WaveType { get; set; }

    public void Read (TProtocol iprot)
    {
      // One local per required field. They start false on every call and are what the checks after
      // the loop test.
      bool isset_waveGroupId = false;
      bool isset_waveId = false;
      bool isset_entityTypeIds = false;
      bool isset_unitCount = false;
      bool isset_spawnCount = false;
      bool isset_spawnFrequency = false;
      bool isset_spawnTarget = false;
      bool isset_spawnType = false;
      bool isset_waveType = false;
      TField field;
      iprot.ReadStructBegin();
      while (true)
      {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) { 
          break;
        }
        switch (field.ID)
        {
          case 1:
            if (field.Type == TType.String) {
              WaveGroupId = iprot.ReadString();
              isset_waveGroupId = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 2:
            if (field.Type == TType.String) {
              WaveId = iprot.ReadString();
              isset_waveId = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 3:
            if (field.Type == TType.List) {
              {
                // A new list replaces whatever EntityTypeIds held. A repeated field 3 therefore
                // keeps only its last list, and no elements carry over from before.
                EntityTypeIds = new List<string>();
                // The header gives the element count, and exactly that many strings are read; for
                // example, a count of 3 reads three strings and then ReadListEnd. The element type
                // in the header is not compared with String here.
                TList _list6 = iprot.ReadListBegin();
                for( int _i7 = 0; _i7 < _list6.Count; ++_i7)
                {
                  string _elem8;
                  _elem8 = iprot.ReadString();
                  EntityTypeIds.Add(_elem8);
                }
                iprot.ReadListEnd();
              }
              // Set only after the whole list is consumed. An empty list (count 0) still counts as
              // present.
              isset_entityTypeIds = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 4:
            if (field.Type == TType.I32) {
              UnitCount = iprot.ReadI32();
              isset_unitCount = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 5:
            if (field.Type == TType.I32) {
              SpawnCount = iprot.ReadI32();
              isset_spawnCount = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 6:
            if (field.Type == TType.I32) {
              SpawnFrequency = iprot.ReadI32();
              isset_spawnFrequency = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 7:
            if (field.Type == TType.String) {
              SpawnTarget = iprot.ReadString();
              isset_spawnTarget = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 8:
            if (field.Type == TType.I32) {
              // As with WaveType below, the enum cast keeps any 32-bit number, whether or not a
              // member names it.
              SpawnType = (SpawnType)iprot.ReadI32();
              isset_spawnType = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 9:
            if (field.Type == TType.String) {
              // Optional fields 9 to 12 have no local flag. The setter marks them in __isset, and
              // their absence never fails Read.
              WaveAnnouncement = iprot.ReadString();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 10:
            if (field.Type == TType.String) {
              WaveAnnouncePortrait = iprot.ReadString();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 11:
            if (field.Type == TType.String) {
              ProgressAtlas = iprot.ReadString();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 12:
            if (field.Type == TType.String) {
              ProgressIcon = iprot.ReadString();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 13:
            if (field.Type == TType.I32) {
              WaveType = (WaveType)iprot.ReadI32();
              isset_waveType = true;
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
      // Checks run in field-ID order, so the first absent required field decides where
      // INVALID_DATA is thrown. Values read before the throw stay on the object.
      if (!isset_waveGroupId)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_waveId)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_entityTypeIds)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_unitCount)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_spawnCount)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_spawnFrequency)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_spawnTarget)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_spawnType)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_waveType)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
    }

    public void Write(TProtocol oprot) {
      TStruct struc = new TStruct("MissionWave");
      oprot.WriteStructBegin(struc);
      TField field = new TField();
      field.Name = "waveGroupId";
      field.Type = TType.String;
      field.ID = 1;
      oprot.WriteFieldBegin(field);
      oprot.WriteString(WaveGroupId);
      oprot.WriteFieldEnd();
      field.Name = "waveId";
      field.Type = TType.String;
      field.ID = 2;
      oprot.WriteFieldBegin(field);
      oprot.WriteString(WaveId);
      oprot.WriteFieldEnd();
      field.Name = "entityTypeIds";
      field.Type = TType.List;
      field.ID = 3;
      oprot.WriteFieldBegin(field);
      {
        // The list header carries Count up front, and each element is then written in list order.
        // For example, ["a","b"] gives a header of 2 followed by two strings.
        oprot.WriteListBegin(new TList(TType.String, EntityTypeIds.Count));
        foreach (string _iter9 in EntityTypeIds)
        {
          oprot.WriteString(_iter9);
        }
        oprot.WriteListEnd();
      }
      oprot.WriteFieldEnd();
      field.Name = "unitCount";
      field.Type = TType.I32;
      field.ID = 4;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32(UnitCount);
      oprot.WriteFieldEnd();
      field.Name = "spawnCount";
      field.Type = TType.I32;
      field.ID = 5;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32(SpawnCount);
      oprot.WriteFieldEnd();
      field.Name = "spawnFrequency";
      field.Type = TType.I32;
      field.ID = 6;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32(SpawnFrequency);
      oprot.WriteFieldEnd();
      field.Name = "spawnTarget";
      field.Type = TType.String;
      field.ID = 7;
      oprot.WriteFieldBegin(field);
      oprot.WriteString(SpawnTarget);
      oprot.WriteFieldEnd();
      field.Name = "spawnType";
      field.Type = TType.I32;
      field.ID = 8;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32((int)SpawnType);
      oprot.WriteFieldEnd();
      // An optional string is written only when it is flagged and non-null. When it is omitted, a
      // reader's Read leaves that property on its own instance untouched.
      if (WaveAnnouncement != null && __isset.waveAnnouncement) {
        field.Name = "waveAnnouncement";
        field.Type = TType.String;
        field.ID = 9;
        oprot.WriteFieldBegin(field);
        oprot.WriteString(WaveAnnouncement);
        oprot.WriteFieldEnd();
      }
      if (WaveAnnouncePortrait != null && __isset.waveAnnouncePortrait) {
        field.Name = "waveAnnouncePortrait";
        field.Type = TType.String;
        field.ID = 10;
        oprot.WriteFieldBegin(field);
        oprot.WriteString(WaveAnnouncePortrait);
        oprot.WriteFieldEnd();
      }
      if (ProgressAtlas != null && __isset.progressAtlas) {
        field.Name = "progressAtlas";
        field.Type = TType.String;
        field.ID = 11;
        oprot.WriteFieldBegin(field);
        oprot.WriteString(ProgressAtlas);
        oprot.WriteFieldEnd();
      }
      if (ProgressIcon != null && __isset.progressIcon) {
        field.Name = "progressIcon";
        field.Type = TType.String;
        field.ID = 12;
        oprot.WriteFieldBegin(field);
        oprot.WriteString(ProgressIcon);
        oprot.WriteFieldEnd();
      }
      // Written last among the fields to keep IDs ascending, and the Stop marker then ends the
      // struct.
      field.Name = "waveType";
      field.Type = TType.I32;
      field.ID = 13;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32((int)WaveType);
      oprot.WriteFieldEnd();
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    public override string ToString() {
      StringBuilder __sb = new StringBuilder("MissionWave(");
      __sb.Append("WaveGroupId: ");
      __sb.Append(WaveGroupId);
      __sb.Append(",WaveId: ");
      __sb.Append(WaveId);
      __sb.Append(",EntityTypeIds: ");
      // StringBuilder.Append takes the list as an object and uses List.ToString, which yields the
      // type name rather than the elements.
      __sb.Append(EntityTypeIds);
      __sb.Append(",UnitCount: ");
      __sb.Append(UnitCount);
      __sb.Append(",SpawnCount: ");
      __sb.Append(SpawnCount);
      __sb.Append(",SpawnFrequency: ");
      __sb.Append(SpawnFrequency);
      __sb.Append(",SpawnTarget: ");
      __sb.Append(SpawnTarget);
      __sb.Append(",SpawnType: ");
      __sb.Append(SpawnType);
      __sb.Append(",WaveAnnouncement: ");
      __sb.Append(WaveAnnouncement);
      __sb.Append(",WaveAnnouncePortrait: ");
      __sb.Append(WaveAnnouncePortrait);
      __sb.Append(",ProgressAtlas: ");
      __sb.Append(ProgressAtlas);
      __sb.Append(",ProgressIcon: ");
      __sb.Append(ProgressIcon);
      __sb.Append(",WaveType: ");
      __sb.Append(WaveType);
      __sb.Append(")");
      return __sb.ToString();
    }
  }

}
