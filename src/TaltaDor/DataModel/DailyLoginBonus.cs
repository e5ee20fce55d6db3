/*
 * Describes one daily login reward: a bonus id, a RewardType, a reward id and an integer value,
 * serialized through a Thrift protocol as fields 1 to 4. RewardType travels as an I32, cast from
 * the enum on Write and back to the enum on Read. Read requires all four fields and throws
 * INVALID_DATA after the struct end if any is missing or arrived with another wire type. Write
 * always sends all four.
 */
namespace TaltaDor.DataModel
{
  [System.Serializable]
  public class DailyLoginBonus : Thrift.Protocol.TAbstractBase, Thrift.Protocol.TBase
  {
    public DailyLoginBonus()
    {
    }

    public DailyLoginBonus(string dailyLoginBonusId, RewardType rewardType, string rewardId, int rewardValue) : this()
    {
      this.DailyLoginBonusId = dailyLoginBonusId;
      this.RewardType = rewardType;
      this.RewardId = rewardId;
      this.RewardValue = rewardValue;
    }

    public string DailyLoginBonusId { get; set; }

    /// <summary>
    /// Held as an enum in memory but carried on the wire as its underlying integer value.
    /// </summary>
    public RewardType RewardType { get; set; }

    public string RewardId { get; set; }

    public int RewardValue { get; set; }

    public void Read(Thrift.Protocol.TProtocol iprot)
    {
      // The flags are local to this call, so properties set earlier by the constructor or a
      // previous Read do not satisfy the required checks.
      bool isset_dailyLoginBonusId = false;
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
              DailyLoginBonusId = iprot.ReadString();
              isset_dailyLoginBonusId = true;
            }
            else
            {
              Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 2:
            if (field.Type == Thrift.Protocol.TType.I32)
            {
              // The cast accepts any 32-bit value, including one that matches no named RewardType
              // member. Such a value is kept as it is and written back unchanged by Write.
              RewardType = (RewardType)iprot.ReadI32();
              isset_rewardType = true;
            }
            else
            {
              Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 3:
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
          case 4:
            if (field.Type == Thrift.Protocol.TType.I32)
            {
              // RewardValue is taken as a plain I32 with no range check, so zero and negative
              // values pass through.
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
      // The checks run in field order, so a stream missing both the id and the value throws at
      // this first check; the exception is built without naming the field.
      if (!isset_dailyLoginBonusId)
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
      Thrift.Protocol.TStruct struc = new Thrift.Protocol.TStruct("DailyLoginBonus");
      oprot.WriteStructBegin(struc);
      Thrift.Protocol.TField field = new Thrift.Protocol.TField();
      field.Name = "dailyLoginBonusId";
      field.Type = Thrift.Protocol.TType.String;
      field.ID = 1;
      oprot.WriteFieldBegin(field);
      oprot.WriteString(DailyLoginBonusId);
      oprot.WriteFieldEnd();
      field.Name = "rewardType";
      field.Type = Thrift.Protocol.TType.I32;
      field.ID = 2;
      oprot.WriteFieldBegin(field);
      // The int cast mirrors the enum cast in Read; changing either side alone changes what the
      // other end decodes.
      oprot.WriteI32((int)RewardType);
      oprot.WriteFieldEnd();
      field.Name = "rewardId";
      field.Type = Thrift.Protocol.TType.String;
      field.ID = 3;
      oprot.WriteFieldBegin(field);
      oprot.WriteString(RewardId);
      oprot.WriteFieldEnd();
      field.Name = "rewardValue";
      field.Type = Thrift.Protocol.TType.I32;
      field.ID = 4;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32(RewardValue);
      oprot.WriteFieldEnd();
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    public override string ToString()
    {
      System.Text.StringBuilder __sb = new System.Text.StringBuilder("DailyLoginBonus(");
      __sb.Append("DailyLoginBonusId: ");
      __sb.Append(DailyLoginBonusId);
      __sb.Append(",RewardType: ");
      // RewardType is appended as the enum, so a named member prints by name and an unnamed value
      // prints as its number.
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
