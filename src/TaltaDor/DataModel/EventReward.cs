/*
 * Describes a season reward: a season id, an integer EpMax, and the reward type, id and value,
 * serialized through a Thrift protocol as fields 1 to 5. Read matches fields by ID in any order,
 * skips unknown or mistyped ones, and afterwards throws INVALID_DATA unless all five were
 * received. Write always emits the five fields in ascending ID order followed by a stop marker.
 * RewardType is carried as an I32 and cast to and from the enum on each side.
 */
namespace TaltaDor.DataModel
{
  [System.Serializable]
  public class EventReward : Thrift.Protocol.TAbstractBase, Thrift.Protocol.TBase
  {
    public EventReward()
    {
    }

    /// <summary>
    /// Assigns every field, so an object built this way can be written without further setup. The
    /// parameterless constructor instead leaves the strings null and the numbers zero.
    /// </summary>
    public EventReward(string seasonId, int epMax, RewardType rewardType, string rewardId, int rewardValue) : this()
    {
      this.SeasonId = seasonId;
      this.EpMax = epMax;
      this.RewardType = rewardType;
      this.RewardId = rewardId;
      this.RewardValue = rewardValue;
    }

    public string SeasonId { get; set; }

    /// <summary>
    /// A required plain integer; nothing here checks its sign or relates it to RewardValue.
    /// </summary>
    public int EpMax { get; set; }

    public RewardType RewardType { get; set; }

    public string RewardId { get; set; }

    public int RewardValue { get; set; }

    public void Read(Thrift.Protocol.TProtocol iprot)
    {
      // Five local flags, one per field. Because all five fields are required, any flag left false
      // after the loop aborts the Read.
      bool isset_seasonId = false;
      bool isset_epMax = false;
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
            // The field IDs here belong to this struct alone. The same member names sit at
            // different IDs in the other reward structs, so IDs must not be copied between them.
            if (field.Type == Thrift.Protocol.TType.I32)
            {
              EpMax = iprot.ReadI32();
              isset_epMax = true;
            }
            else
            {
              Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 3:
            if (field.Type == Thrift.Protocol.TType.I32)
            {
              // The enum cast accepts any integer, and Write sends the same integer back.
              RewardType = (RewardType)iprot.ReadI32();
              isset_rewardType = true;
            }
            else
            {
              Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 4:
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
          case 5:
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
      // Checked in field order after ReadStructEnd; the first missing field throws, and properties
      // already read stay assigned on this object.
      if (!isset_seasonId)
        throw new Thrift.Protocol.TProtocolException(Thrift.Protocol.TProtocolException.INVALID_DATA);
      if (!isset_epMax)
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
      Thrift.Protocol.TStruct struc = new Thrift.Protocol.TStruct("EventReward");
      oprot.WriteStructBegin(struc);
      Thrift.Protocol.TField field = new Thrift.Protocol.TField();
      field.Name = "seasonId";
      field.Type = Thrift.Protocol.TType.String;
      field.ID = 1;
      oprot.WriteFieldBegin(field);
      oprot.WriteString(SeasonId);
      oprot.WriteFieldEnd();
      field.Name = "epMax";
      field.Type = Thrift.Protocol.TType.I32;
      field.ID = 2;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32(EpMax);
      oprot.WriteFieldEnd();
      field.Name = "rewardType";
      field.Type = Thrift.Protocol.TType.I32;
      field.ID = 3;
      oprot.WriteFieldBegin(field);
      // This int cast must stay paired with the RewardType cast in Read so the enum's numeric
      // values keep their meaning on both ends.
      oprot.WriteI32((int)RewardType);
      oprot.WriteFieldEnd();
      field.Name = "rewardId";
      field.Type = Thrift.Protocol.TType.String;
      field.ID = 4;
      oprot.WriteFieldBegin(field);
      oprot.WriteString(RewardId);
      oprot.WriteFieldEnd();
      field.Name = "rewardValue";
      field.Type = Thrift.Protocol.TType.I32;
      field.ID = 5;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32(RewardValue);
      oprot.WriteFieldEnd();
      // The stop marker ends the reader's field loop, so nothing after it is read as part of this
      // struct.
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    public override string ToString()
    {
      // Appends each property in declaration order; a null string adds nothing after its label.
      System.Text.StringBuilder __sb = new System.Text.StringBuilder("EventReward(");
      __sb.Append("SeasonId: ");
      __sb.Append(SeasonId);
      __sb.Append(",EpMax: ");
      __sb.Append(EpMax);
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
