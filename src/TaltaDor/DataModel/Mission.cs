/*
 * Describes a mission by ids for planet, wave group, spawn group and map, plus a name, path,
 * sprite, a bot limit and an optional MissionMode. It serialises these as a Thrift struct. Nine
 * fields are required, and Read throws INVALID_DATA if any is missing once the struct ends. Mode
 * alone is optional: its presence rests on the public __isset.mode flag that the Mode setter
 * raises, and Write emits field 7 only when that flag is set. Field IDs run 1 to 4 and 6 to 11,
 * with no ID 5 in either Read or Write.
 */
namespace TaltaDor.DataModel
{
  
  [System.Serializable()]
  public class Mission : Thrift.Protocol.TAbstractBase, Thrift.Protocol.TBase
  {
    public Mission()
    {
    }

    /// <summary>
    /// Neither takes nor sets Mode, so a mission built here is written without field 7 until Mode
    /// is assigned.
    /// </summary>
    public Mission(string missionId, string planetId, string name, string waveGroupId, string spawnGroupId, string mapId, string path, string sprite, int maximumBots) : this()
    {
      this.MissionId = missionId;
      this.PlanetId = planetId;
      this.Name = name;
      this.WaveGroupId = waveGroupId;
      this.SpawnGroupId = spawnGroupId;
      this.MapId = mapId;
      this.Path = path;
      this.Sprite = sprite;
      this.MaximumBots = maximumBots;
    }

    public string MissionId { get; set; }

    public string PlanetId { get; set; }

    public string Name { get; set; }

    public string WaveGroupId { get; set; }

    public string SpawnGroupId { get; set; }

    /// <summary>
    /// Backing field for Mode; until assigned it holds the enum's zero value.
    /// </summary>
    private MissionMode _mode;
    public MissionMode Mode
    {
      get
      {
        return _mode;
      }
      // Any assignment, including one of the zero value, marks Mode as present for Write; no
      // setter path returns it to absent.
      set
      {
        __isset.mode = true;
        this._mode = value;
      }
    }

    public string MapId { get; set; }

    public string Path { get; set; }

    public string Sprite { get; set; }

    public int MaximumBots { get; set; }


    /// <summary>
    /// Public and mutable: clearing __isset.mode by hand makes Write drop field 7 while _mode keeps
    /// its value. Being a struct, it is copied by value when read out of the object.
    /// </summary>
    public Isset __isset;
    [System.Serializable()]
    public struct Isset {
      public bool mode;
    }

    /// <summary>
    /// Fills this instance from one struct. Required fields are tracked in local flags, while Mode
    /// goes through its property, so __isset.mode is raised only when field 7 arrives as I32. The
    /// mode flag is never cleared, so reading a struct without field 7 into an instance whose Mode
    /// was set keeps the old mode and its flag.
    /// </summary>
    public void Read(Thrift.Protocol.TProtocol iprot)
    {
      bool isSetMissionId = false;
      bool isSetPlanetId = false;
      bool isSetName = false;
      bool isSetWaveGroupId = false;
      bool isSetSpawnGroupId = false;
      bool isSetMapId = false;
      bool isSetPath = false;
      bool isSetSprite = false;
      bool isSetMaximumBots = false;
      iprot.ReadStructBegin();
      while (true)
      {
        Thrift.Protocol.TField field = iprot.ReadFieldBegin();
        if (field.Type == Thrift.Protocol.TType.Stop)
        {
          break;
        }
        switch (field.ID)
        {
          case 1:
            if (field.Type == Thrift.Protocol.TType.String)
            {
              this.MissionId = iprot.ReadString();
              isSetMissionId = true;
            }
            else
            {
              Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 2:
            if (field.Type == Thrift.Protocol.TType.String)
            {
              this.PlanetId = iprot.ReadString();
              isSetPlanetId = true;
            }
            else
            {
              Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 3:
            if (field.Type == Thrift.Protocol.TType.String)
            {
              this.Name = iprot.ReadString();
              isSetName = true;
            }
            else
            {
              Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 4:
            if (field.Type == Thrift.Protocol.TType.String)
            {
              this.WaveGroupId = iprot.ReadString();
              isSetWaveGroupId = true;
            }
            else
            {
              Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          // No case exists for ID 5, so an incoming field 5 falls to the default branch and is
          // skipped.
          case 6:
            if (field.Type == Thrift.Protocol.TType.String)
            {
              this.SpawnGroupId = iprot.ReadString();
              isSetSpawnGroupId = true;
            }
            else
            {
              Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 7:
            if (field.Type == Thrift.Protocol.TType.I32)
            {
              // Assigned through the property rather than _mode, so the presence flag is set;
              // there is no local flag because Mode is not checked below.
              this.Mode = (MissionMode)iprot.ReadI32();
            }
            else
            {
              Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 8:
            if (field.Type == Thrift.Protocol.TType.String)
            {
              this.MapId = iprot.ReadString();
              isSetMapId = true;
            }
            else
            {
              Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 9:
            if (field.Type == Thrift.Protocol.TType.String)
            {
              this.Path = iprot.ReadString();
              isSetPath = true;
            }
            else
            {
              Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 10:
            if (field.Type == Thrift.Protocol.TType.String)
            {
              this.Sprite = iprot.ReadString();
              isSetSprite = true;
            }
            else
            {
              Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 11:
            if (field.Type == Thrift.Protocol.TType.I32)
            {
              this.MaximumBots = iprot.ReadI32();
              isSetMaximumBots = true;
            }
            else
            {
              Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          // Unknown IDs, including 5 and any above 11, are skipped.
          default:
            Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
            break;
        }
        iprot.ReadFieldEnd();
      }
      // Nine checks run in ID order; Mode is not among them, so a struct without field 7 reads
      // successfully.
      iprot.ReadStructEnd();
      if (!isSetMissionId)
        throw new Thrift.Protocol.TProtocolException(Thrift.Protocol.TProtocolException.INVALID_DATA);
      if (!isSetPlanetId)
        throw new Thrift.Protocol.TProtocolException(Thrift.Protocol.TProtocolException.INVALID_DATA);
      if (!isSetName)
        throw new Thrift.Protocol.TProtocolException(Thrift.Protocol.TProtocolException.INVALID_DATA);
      if (!isSetWaveGroupId)
        throw new Thrift.Protocol.TProtocolException(Thrift.Protocol.TProtocolException.INVALID_DATA);
      if (!isSetSpawnGroupId)
        throw new Thrift.Protocol.TProtocolException(Thrift.Protocol.TProtocolException.INVALID_DATA);
      if (!isSetMapId)
        throw new Thrift.Protocol.TProtocolException(Thrift.Protocol.TProtocolException.INVALID_DATA);
      if (!isSetPath)
        throw new Thrift.Protocol.TProtocolException(Thrift.Protocol.TProtocolException.INVALID_DATA);
      if (!isSetSprite)
        throw new Thrift.Protocol.TProtocolException(Thrift.Protocol.TProtocolException.INVALID_DATA);
      if (!isSetMaximumBots)
        throw new Thrift.Protocol.TProtocolException(Thrift.Protocol.TProtocolException.INVALID_DATA);
    }

    /// <summary>
    /// Writes the nine required fields unconditionally in ID order, reusing one TField; field 7
    /// goes between 6 and 8, but only when flagged.
    /// </summary>
    public void Write(Thrift.Protocol.TProtocol oprot)
    {
      Thrift.Protocol.TStruct struc = new Thrift.Protocol.TStruct("Mission");
      oprot.WriteStructBegin(struc);
      Thrift.Protocol.TField field = new Thrift.Protocol.TField();
      field.Name = "missionId";
      field.Type = Thrift.Protocol.TType.String;
      field.ID = 1;
      oprot.WriteFieldBegin(field);
      oprot.WriteString(this.MissionId);
      oprot.WriteFieldEnd();
      field.Name = "planetId";
      field.Type = Thrift.Protocol.TType.String;
      field.ID = 2;
      oprot.WriteFieldBegin(field);
      oprot.WriteString(this.PlanetId);
      oprot.WriteFieldEnd();
      field.Name = "name";
      field.Type = Thrift.Protocol.TType.String;
      field.ID = 3;
      oprot.WriteFieldBegin(field);
      oprot.WriteString(this.Name);
      oprot.WriteFieldEnd();
      field.Name = "waveGroupId";
      field.Type = Thrift.Protocol.TType.String;
      field.ID = 4;
      oprot.WriteFieldBegin(field);
      oprot.WriteString(this.WaveGroupId);
      oprot.WriteFieldEnd();
      field.Name = "spawnGroupId";
      field.Type = Thrift.Protocol.TType.String;
      field.ID = 6;
      oprot.WriteFieldBegin(field);
      oprot.WriteString(this.SpawnGroupId);
      oprot.WriteFieldEnd();
      // When the flag is unset, no field 7 is written, and this class's Read then leaves the
      // reader's Mode as it was.
      if (__isset.mode)
      {
        field.Name = "mode";
        field.Type = Thrift.Protocol.TType.I32;
        field.ID = 7;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32((int)this.Mode);
        oprot.WriteFieldEnd();
      }
      field.Name = "mapId";
      field.Type = Thrift.Protocol.TType.String;
      field.ID = 8;
      oprot.WriteFieldBegin(field);
      oprot.WriteString(this.MapId);
      oprot.WriteFieldEnd();
      field.Name = "path";
      field.Type = Thrift.Protocol.TType.String;
      field.ID = 9;
      oprot.WriteFieldBegin(field);
      oprot.WriteString(this.Path);
      oprot.WriteFieldEnd();
      field.Name = "sprite";
      field.Type = Thrift.Protocol.TType.String;
      field.ID = 10;
      oprot.WriteFieldBegin(field);
      oprot.WriteString(this.Sprite);
      oprot.WriteFieldEnd();
      field.Name = "maximumBots";
      field.Type = Thrift.Protocol.TType.I32;
      field.ID = 11;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32(this.MaximumBots);
      oprot.WriteFieldEnd();
      // The stop marker ends the field loop in Read.
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    /// <summary>
    /// Mode is printed whether or not __isset.mode is set, so the text does not show whether field
    /// 7 would be written.
    /// </summary>
    public override string ToString()
    {
      System.Text.StringBuilder sb = new System.Text.StringBuilder("Mission(");
      sb.Append("MissionId: ");
      sb.Append(this.MissionId);
      sb.Append(",PlanetId: ");
      sb.Append(this.PlanetId);
      sb.Append(",Name: ");
      sb.Append(this.Name);
      sb.Append(",WaveGroupId: ");
      sb.Append(this.WaveGroupId);
      sb.Append(",SpawnGroupId: ");
      sb.Append(this.SpawnGroupId);
      sb.Append(",Mode: ");
      sb.Append(this.Mode);
      sb.Append(",MapId: ");
      sb.Append(this.MapId);
      sb.Append(",Path: ");
      sb.Append(this.Path);
      sb.Append(",Sprite: ");
      sb.Append(this.Sprite);
      sb.Append(",MaximumBots: ");
      sb.Append(this.MaximumBots);
      sb.Append(")");
      return sb.ToString();
    }
  }
}
