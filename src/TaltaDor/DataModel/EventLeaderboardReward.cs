/*
 * Describes one reward tier of an event leaderboard: season and tier ids, a rank range, and the
 * reward given, serialized through a Thrift protocol as fields 1 to 7. Six fields are required,
 * while MaxRank (field 4) is optional and tracked through the public __isset struct, whose flag
 * its property setter raises. Read fills MaxRank through that setter, so a decoded object
 * remembers whether field 4 was present. Write sends field 4 only when that flag is true and
 * always writes the rest, so an absent MaxRank stays absent across a read-and-write round trip.
 */
namespace TaltaDor.DataModel
{
  [System.Serializable]
  public class EventLeaderboardReward : Thrift.Protocol.TAbstractBase, Thrift.Protocol.TBase
  {
    /// <summary>
    /// Backing field for MaxRank, needed so the setter can raise __isset.maxRank alongside storing
    /// the value.
    /// </summary>
    private int _maxRank;

    /// <summary>
    /// Public and mutable, so code outside the class can set or clear the flag directly; that flag,
    /// not _maxRank's value, decides whether Write emits field 4.
    /// </summary>
    public Isset __isset;
    [System.Serializable]
    public struct Isset
    {
      public bool maxRank;
    }

    /// <summary>
    /// MaxRank starts unset here, and the six-argument constructor does not assign it, so Write
    /// omits field 4 until MaxRank is assigned.
    /// </summary>
    public EventLeaderboardReward()
    {
    }

    public EventLeaderboardReward(string seasonId, string tierId, int minRank, RewardType rewardType, string rewardId, int rewardValue) : this()
    {
      this.SeasonId = seasonId;
      this.TierId = tierId;
      this.MinRank = minRank;
      this.RewardType = rewardType;
      this.RewardId = rewardId;
      this.RewardValue = rewardValue;
    }

    public string SeasonId { get; set; }

    public string TierId { get; set; }

    public int MinRank { get; set; }

    public int MaxRank
    {
      get
      {
        return _maxRank;
      }
      // Any assignment, including 0, marks the field present. For example, MaxRank = 0 makes Write
      // send field 4 with value 0, while never assigning it sends nothing.
      set
      {
        __isset.maxRank = true;
        this._maxRank = value;
      }
    }

    public RewardType RewardType { get; set; }

    public string RewardId { get; set; }

    public int RewardValue { get; set; }

    public void Read(Thrift.Protocol.TProtocol iprot)
    {
      bool isset_seasonId = false;
      bool isset_tierId = false;
      bool isset_minRank = false;
      bool isset_rewardType = false;
      bool isset_rewardId = false;
      bool isset_rewardValue = false;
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
              SeasonId = iprot.ReadString();
              isset_seasonId = true;
            }
            else
            {
              Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 2:
            if (field.Type == Thrift.Protocol.TType.String)
            {
              TierId = iprot.ReadString();
              isset_tierId = true;
            }
            else
            {
              Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 3:
            if (field.Type == Thrift.Protocol.TType.I32)
            {
              MinRank = iprot.ReadI32();
              isset_minRank = true;
            }
            else
            {
              Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 4:
            if (field.Type == Thrift.Protocol.TType.I32)
            {
              // Assigned through the property rather than _maxRank so that __isset.maxRank is
              // raised. There is no local flag because a missing MaxRank is allowed, and a Read
              // into an instance whose flag is already true leaves it true even if field 4 is
              // absent.
              MaxRank = iprot.ReadI32();
            }
            else
            {
              Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 5:
            if (field.Type == Thrift.Protocol.TType.I32)
            {
              // RewardType is cast from the raw integer without checking it against the enum's
              // named members.
              RewardType = (RewardType)iprot.ReadI32();
              isset_rewardType = true;
            }
            else
            {
              Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 6:
            if (field.Type == Thrift.Protocol.TType.String)
            {
              RewardId = iprot.ReadString();
              isset_rewardId = true;
            }
            else
            {
              Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 7:
            if (field.Type == Thrift.Protocol.TType.I32)
            {
              RewardValue = iprot.ReadI32();
              isset_rewardValue = true;
            }
            else
            {
              Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          default: 
            Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
            break;
        }
        iprot.ReadFieldEnd();
      }
      iprot.ReadStructEnd();
      // MaxRank is not among these checks. A stream with fields 1, 2, 3, 5, 6 and 7 decodes
      // successfully into a new instance with MaxRank 0 and __isset.maxRank false.
      if (!isset_seasonId)
        throw new Thrift.Protocol.TProtocolException(Thrift.Protocol.TProtocolException.INVALID_DATA);
      if (!isset_tierId)
        throw new Thrift.Protocol.TProtocolException(Thrift.Protocol.TProtocolException.INVALID_DATA);
      if (!isset_minRank)
        throw new Thrift.Protocol.TProtocolException(Thrift.Protocol.TProtocolException.INVALID_DATA);
      if (!isset_rewardType)
        throw new Thrift.Protocol.TProtocolException(Thrift.Protocol.TProtocolException.INVALID_DATA);
      if (!isset_rewardId)
        throw new Thrift.Protocol.TProtocolException(Thrift.Protocol.TProtocolException.INVALID_DATA);
      if (!isset_rewardValue)
        throw new Thrift.Protocol.TProtocolException(Thrift.Protocol.TProtocolException.INVALID_DATA);
    }

    public void Write(Thrift.Protocol.TProtocol oprot)
    {
      Thrift.Protocol.TStruct struc = new Thrift.Protocol.TStruct("EventLeaderboardReward");
      oprot.WriteStructBegin(struc);
      Thrift.Protocol.TField field = new Thrift.Protocol.TField();
      field.Name = "seasonId";
      field.Type = Thrift.Protocol.TType.String;
      field.ID = 1;
      oprot.WriteFieldBegin(field);
      oprot.WriteString(SeasonId);
      oprot.WriteFieldEnd();
      field.Name = "tierId";
      field.Type = Thrift.Protocol.TType.String;
      field.ID = 2;
      oprot.WriteFieldBegin(field);
      oprot.WriteString(TierId);
      oprot.WriteFieldEnd();
      field.Name = "minRank";
      field.Type = Thrift.Protocol.TType.I32;
      field.ID = 3;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32(MinRank);
      oprot.WriteFieldEnd();
      // This is the only conditional field; the IDs stay in ascending order whether or not it is
      // written.
      if (__isset.maxRank)
      {
        field.Name = "maxRank";
        field.Type = Thrift.Protocol.TType.I32;
        field.ID = 4;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32(MaxRank);
        oprot.WriteFieldEnd();
      }
      field.Name = "rewardType";
      field.Type = Thrift.Protocol.TType.I32;
      field.ID = 5;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32((int)RewardType);
      oprot.WriteFieldEnd();
      field.Name = "rewardId";
      field.Type = Thrift.Protocol.TType.String;
      field.ID = 6;
      oprot.WriteFieldBegin(field);
      oprot.WriteString(RewardId);
      oprot.WriteFieldEnd();
      field.Name = "rewardValue";
      field.Type = Thrift.Protocol.TType.I32;
      field.ID = 7;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32(RewardValue);
      oprot.WriteFieldEnd();
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    public override string ToString()
    {
      System.Text.StringBuilder __sb = new System.Text.StringBuilder("EventLeaderboardReward(");
      __sb.Append("SeasonId: ");
      __sb.Append(SeasonId);
      __sb.Append(",TierId: ");
      __sb.Append(TierId);
      __sb.Append(",MinRank: ");
      __sb.Append(MinRank);
      // MaxRank is printed even when unset and shows 0 on a fresh object, so the text alone cannot
      // tell an absent MaxRank from a zero one.
      __sb.Append(",MaxRank: ");
      __sb.Append(MaxRank);
      __sb.Append(",RewardType: ");
      __sb.Append(RewardType);
      __sb.Append(",RewardId: ");
      __sb.Append(RewardId);
      __sb.Append(",RewardValue: ");
      __sb.Append(RewardValue);
      __sb.Append(")");
      return __sb.ToString();
    }
  }

}
