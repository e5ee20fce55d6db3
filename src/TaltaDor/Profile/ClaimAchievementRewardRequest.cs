/*
 * Serializes a Thrift struct holding two required strings, GroupId at id 1 and AchievementId at id
 * 2. Write emits them in id order and ends with a stop marker. Read accepts them in any order and
 * tracks each with its own local flag. After the struct ends it throws INVALID_DATA if either
 * field is absent or arrived with a non-String type.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Thrift;
using Thrift.Protocol;

namespace TaltaDor.Profile {
  [Serializable]
  public class ClaimAchievementRewardRequest : TAbstractBase, TBase {

    public string GroupId { get; set; }

    public string AchievementId { get; set; }

    public ClaimAchievementRewardRequest() {
    }

    /// <summary>
    /// Sets both fields that Read treats as required.
    /// </summary>
    public ClaimAchievementRewardRequest(string groupId, string achievementId) : this() {
      this.GroupId = groupId;
      this.AchievementId = achievementId;
    }

    public void Read (TProtocol iprot) {
      bool isset_groupId = false;
      bool isset_achievementId = false;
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
              GroupId = iprot.ReadString();
              isset_groupId = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 2:
            if (field.Type == TType.String) {
              AchievementId = iprot.ReadString();
              isset_achievementId = true;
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
      // GroupId is checked before AchievementId; both failures raise the same INVALID_DATA, so a
      // caller cannot tell which field was missing.
      if (!isset_groupId)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_achievementId)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
    }

    public void Write(TProtocol oprot) {
      TStruct struc = new TStruct("ClaimAchievementRewardRequest");
      oprot.WriteStructBegin(struc);
      TField field = new TField();
      field.Name = "groupId";
      field.Type = TType.String;
      field.ID = 1;
      oprot.WriteFieldBegin(field);
      oprot.WriteString(GroupId);
      oprot.WriteFieldEnd();
      // The same TField object is reused: name, type and id are all overwritten before the second
      // WriteFieldBegin.
      field.Name = "achievementId";
      field.Type = TType.String;
      field.ID = 2;
      oprot.WriteFieldBegin(field);
      oprot.WriteString(AchievementId);
      oprot.WriteFieldEnd();
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    public override string ToString() {
      StringBuilder __sb = new StringBuilder("ClaimAchievementRewardRequest(");
      __sb.Append("GroupId: ");
      __sb.Append(this.GroupId);
      // The comma separator sits inside this literal, giving text like
      // ClaimAchievementRewardRequest(GroupId: g,AchievementId: a).
      __sb.Append(",AchievementId: ");
      __sb.Append(this.AchievementId);
      __sb.Append(")");
      return __sb.ToString();
    }
  }
}
