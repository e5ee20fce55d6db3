/*
 * One achievement as the data model describes it: an id and group, a tracked stat with a Value,
 * and a reward given by RewardType, RewardId and RewardValue. All seven fields are required, so
 * Read throws INVALID_DATA after the stop marker when any one is missing or came with the wrong
 * wire type, and Write always sends all seven in id order. Name and Description are not carried on
 * the wire; each is looked up in the current scene's TranslateScene from a key built from
 * AchievementId.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Thrift;
using Thrift.Protocol;

namespace TaltaDor.DataModel {
  [Serializable]
  public class AchievementDefinition : TAbstractBase, TBase {

    public string AchievementId { get; set; }

    public string GroupId { get; set; }

    public string TrackedStat { get; set; }

    public int Value { get; set; }

    public AchievementRewardType RewardType { get; set; }

    public string RewardId { get; set; }

    public int RewardValue { get; set; }

    public string Name {
      get {
        // Builds the key "achievement_" + id + "_name": an AchievementId of "first_win" gives
        // "achievement_first_win_name". The lookup runs on every read of the property, and a null
        // AchievementId gives "achievement__name".
        return PerSceneSingleton<TranslateScene>.Instance.Get("achievement_" + AchievementId + "_name");
      }
    }

    public string Description {
      get {
        // Same scheme with the suffix "_description", so renaming an achievement id needs both
        // translation keys renamed with it.
        return PerSceneSingleton<TranslateScene>.Instance.Get("achievement_" + AchievementId + "_description");
      }
    }

    public AchievementDefinition() {
    }

    public void Read (TProtocol iprot) {
      // One flag per field; each is set only by a read of the matching id and wire type, and all
      // seven are checked after the loop.
      bool isset_achievementId = false;
      bool isset_groupId = false;
      bool isset_trackedStat = false;
      bool isset_value = false;
      bool isset_rewardType = false;
      bool isset_rewardId = false;
      bool isset_rewardValue = false;
      TField field;
      iprot.ReadStructBegin();
      while (true) {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) {
          break;
        }
        // Field ids, not their order, choose the property, so the fields may arrive in any order;
        // a repeated id overwrites the earlier value.
        switch (field.ID) {
          case 1:
            if (field.Type == TType.String) {
              AchievementId = iprot.ReadString();
              isset_achievementId = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 2:
            if (field.Type == TType.String) {
              GroupId = iprot.ReadString();
              isset_groupId = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 3:
            if (field.Type == TType.String) {
              TrackedStat = iprot.ReadString();
              isset_trackedStat = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 4:
            if (field.Type == TType.I32) {
              Value = iprot.ReadI32();
              isset_value = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 5:
            if (field.Type == TType.I32) {
              // Any 32-bit number is cast to AchievementRewardType without a range check; a number
              // the enum does not name is kept as that number, and ToString then prints it as
              // digits.
              RewardType = (AchievementRewardType)iprot.ReadI32();
              isset_rewardType = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 6:
            if (field.Type == TType.String) {
              RewardId = iprot.ReadString();
              isset_rewardId = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 7:
            if (field.Type == TType.I32) {
              RewardValue = iprot.ReadI32();
              isset_rewardValue = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          // Ids other than 1 to 7 are skipped whole, so a sender with more fields is still read.
          default:
            TProtocolUtil.Skip(iprot, field.Type);
            break;
        }
        iprot.ReadFieldEnd();
      }
      iprot.ReadStructEnd();
      if (!isset_achievementId)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_groupId)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_trackedStat)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_value)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_rewardType)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_rewardId)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_rewardValue)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
    }

    public void Write(TProtocol oprot) {
      TStruct struc = new TStruct("AchievementDefinition");
      oprot.WriteStructBegin(struc);
      // One TField is reused for each field: name, type and id are set afresh before each
      // WriteFieldBegin, and the ids must match the cases in Read for a written definition to read
      // back.
      TField field = new TField();
      field.Name = "achievementId";
      field.Type = TType.String;
      field.ID = 1;
      oprot.WriteFieldBegin(field);
      oprot.WriteString(AchievementId);
      oprot.WriteFieldEnd();
      field.Name = "groupId";
      field.Type = TType.String;
      field.ID = 2;
      oprot.WriteFieldBegin(field);
      oprot.WriteString(GroupId);
      oprot.WriteFieldEnd();
      field.Name = "trackedStat";
      field.Type = TType.String;
      field.ID = 3;
      oprot.WriteFieldBegin(field);
      oprot.WriteString(TrackedStat);
      oprot.WriteFieldEnd();
      field.Name = "value";
      field.Type = TType.I32;
      field.ID = 4;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32(Value);
      oprot.WriteFieldEnd();
      field.Name = "rewardType";
      field.Type = TType.I32;
      field.ID = 5;
      oprot.WriteFieldBegin(field);
      // The enum goes out as its integer value, the inverse of the cast in Read.
      oprot.WriteI32((int)RewardType);
      oprot.WriteFieldEnd();
      field.Name = "rewardId";
      field.Type = TType.String;
      field.ID = 6;
      oprot.WriteFieldBegin(field);
      oprot.WriteString(RewardId);
      oprot.WriteFieldEnd();
      field.Name = "rewardValue";
      field.Type = TType.I32;
      field.ID = 7;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32(RewardValue);
      oprot.WriteFieldEnd();
      // The stop marker ends the struct; the loop in Read breaks on it.
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    public override string ToString() {
      StringBuilder __sb = new StringBuilder("AchievementDefinition(");
      __sb.Append("AchievementId: ");
      __sb.Append(this.AchievementId);
      __sb.Append(",GroupId: ");
      __sb.Append(this.GroupId);
      __sb.Append(",TrackedStat: ");
      __sb.Append(this.TrackedStat);
      __sb.Append(",Value: ");
      __sb.Append(this.Value);
      __sb.Append(",RewardType: ");
      __sb.Append(this.RewardType);
      __sb.Append(",RewardId: ");
      __sb.Append(this.RewardId);
      __sb.Append(",RewardValue: ");
      __sb.Append(this.RewardValue);
      __sb.Append(")");
      return __sb.ToString();
    }
  }
}
