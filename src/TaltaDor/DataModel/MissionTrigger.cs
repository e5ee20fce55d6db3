/*
 * Carries one trigger row of three required fields: a wave group id string, a TriggerTargetType
 * stored as a 32-bit integer, and a string value. Read loops over field headers until the stop
 * marker and keeps fields 1 to 3 when their wire type matches. It skips everything else, then
 * throws TProtocolException if any of the three is missing. Write emits the three fields in ID
 * order. Model.Decorate groups these rows by WaveGroupId into Model.MissionTriggers.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Thrift;
using Thrift.Protocol;

namespace TaltaDor.DataModel {
  [Serializable]
  public class MissionTrigger : TAbstractBase, TBase {

    public string WaveGroupId { get; set; }

    public TriggerTargetType TargetType { get; set; }

    public string TriggerValue { get; set; }

    public MissionTrigger() {
    }

    public void Read (TProtocol iprot) {
      // The three flags are checked only after ReadStructEnd, so a missing field is reported once
      // the whole struct has been consumed. Every missing field gives the same INVALID_DATA error.
      bool isset_waveGroupId = false;
      bool isset_targetType = false;
      bool isset_triggerValue = false;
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
              WaveGroupId = iprot.ReadString();
              isset_waveGroupId = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 2:
            if (field.Type == TType.I32) {
              // The cast does not check the integer against the enum's members. An unknown number
              // is kept as is, and Write sends it back unchanged.
              TargetType = (TriggerTargetType)iprot.ReadI32();
              isset_targetType = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 3:
            if (field.Type == TType.String) {
              TriggerValue = iprot.ReadString();
              isset_triggerValue = true;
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
      if (!isset_waveGroupId)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_targetType)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_triggerValue)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
    }

    public void Write(TProtocol oprot) {
      TStruct struc = new TStruct("MissionTrigger");
      oprot.WriteStructBegin(struc);
      TField field = new TField();
      field.Name = "waveGroupId";
      field.Type = TType.String;
      field.ID = 1;
      oprot.WriteFieldBegin(field);
      oprot.WriteString(WaveGroupId);
      oprot.WriteFieldEnd();
      field.Name = "targetType";
      field.Type = TType.I32;
      field.ID = 2;
      oprot.WriteFieldBegin(field);
      // Writes the enum's underlying number, the same value Read casts back.
      oprot.WriteI32((int)TargetType);
      oprot.WriteFieldEnd();
      field.Name = "triggerValue";
      field.Type = TType.String;
      field.ID = 3;
      oprot.WriteFieldBegin(field);
      oprot.WriteString(TriggerValue);
      oprot.WriteFieldEnd();
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    public override string ToString() {
      StringBuilder __sb = new StringBuilder("MissionTrigger(");
      __sb.Append("WaveGroupId: ");
      __sb.Append(this.WaveGroupId);
      __sb.Append(",TargetType: ");
      // Appending the enum prints its member name, or the bare number when no member has that
      // value.
      __sb.Append(this.TargetType);
      __sb.Append(",TriggerValue: ");
      __sb.Append(this.TriggerValue);
      __sb.Append(")");
      return __sb.ToString();
    }
  }
}
