/*
 * Holds one reward record with two string IDs, an enum-typed reward kind and an integer amount,
 * and moves it to and from a Thrift protocol. Read fills the properties from the stream and
 * rejects the record unless all four fields arrived with the expected wire types. Write emits all
 * four in ID order, and ToString gives a one-line text form.
 */
namespace TaltaDor.DataModel
{
  using System;
  using System.Text;
  using Thrift;
  using Thrift.Collections;
  using Thrift.Protocol;
  using Thrift.Transport;

  [Serializable]
  public class MissionUnlockReward : TAbstractBase, TBase
  {

    public MissionUnlockReward() {
    }

    /// <summary>
    /// Sets all four required values. The parameterless constructor leaves the strings null and the
    /// integers zero until Read or the setters fill them.
    /// </summary>
    public MissionUnlockReward(string missionUnlockId, RewardType rewardType, string rewardId, int rewardValue) : this() {
      this.MissionUnlockId = missionUnlockId;
      this.RewardType = rewardType;
      this.RewardId = rewardId;
      this.RewardValue = rewardValue;
    }

    public string MissionUnlockId { get; set; }

    public RewardType RewardType { get; set; }

    public string RewardId { get; set; }

    public int RewardValue { get; set; }

    public void Read (TProtocol iprot)
    {
      // One local flag per required field records whether it was seen in this call. The flags are
      // not kept on the object, so each Read starts with none seen.
      bool isset_missionUnlockId = false;
      bool isset_rewardType = false;
      bool isset_rewardId = false;
      bool isset_rewardValue = false;
      TField field;
      iprot.ReadStructBegin();
      while (true)
      {
        field = iprot.ReadFieldBegin();
        // A Stop field marks the end of the struct. Fields can arrive in any order and are matched
        // by ID below.
        if (field.Type == TType.Stop) { 
          break;
        }
        switch (field.ID)
        {
          case 1:
            // A field is taken only when both its ID and its wire type match. For example, ID 1
            // sent as I32 goes to Skip, its flag stays false, and the check after the loop throws.
            if (field.Type == TType.String) {
              MissionUnlockId = iprot.ReadString();
              isset_missionUnlockId = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 2:
            if (field.Type == TType.I32) {
              // The cast accepts any 32-bit number, including one that no RewardType member names,
              // since C# enum casts do no range check.
              RewardType = (RewardType)iprot.ReadI32();
              isset_rewardType = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 3:
            if (field.Type == TType.String) {
              RewardId = iprot.ReadString();
              isset_rewardId = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 4:
            if (field.Type == TType.I32) {
              RewardValue = iprot.ReadI32();
              isset_rewardValue = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          // Unknown IDs are skipped, so a stream carrying extra fields still reads.
          default: 
            TProtocolUtil.Skip(iprot, field.Type);
            break;
        }
        iprot.ReadFieldEnd();
      }
      iprot.ReadStructEnd();
      // If any required field is absent after the loop, the whole record is rejected with
      // INVALID_DATA. The properties already read stay set on the object.
      if (!isset_missionUnlockId)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_rewardType)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_rewardId)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_rewardValue)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
    }

    /// <summary>
    /// Writes every field unconditionally, IDs 1 to 4 in order, then the Stop marker that Read's
    /// loop waits for.
    /// </summary>
    public void Write(TProtocol oprot) {
      TStruct struc = new TStruct("MissionUnlockReward");
      oprot.WriteStructBegin(struc);
      TField field = new TField();
      field.Name = "missionUnlockId";
      field.Type = TType.String;
      field.ID = 1;
      oprot.WriteFieldBegin(field);
      oprot.WriteString(MissionUnlockId);
      oprot.WriteFieldEnd();
      field.Name = "rewardType";
      field.Type = TType.I32;
      field.ID = 2;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32((int)RewardType);
      oprot.WriteFieldEnd();
      field.Name = "rewardId";
      field.Type = TType.String;
      field.ID = 3;
      oprot.WriteFieldBegin(field);
      oprot.WriteString(RewardId);
      oprot.WriteFieldEnd();
      field.Name = "rewardValue";
      field.Type = TType.I32;
      field.ID = 4;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32(RewardValue);
      oprot.WriteFieldEnd();
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    public override string ToString() {
      StringBuilder __sb = new StringBuilder("MissionUnlockReward(");
      __sb.Append("MissionUnlockId: ");
      __sb.Append(MissionUnlockId);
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
