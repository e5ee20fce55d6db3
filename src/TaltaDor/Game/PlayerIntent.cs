/*
 * Serializes the player intent over Thrift with one required field, EntityId, and three optional
 * ones whose setters record presence in __isset. Read fills whichever fields arrive and throws
 * only when field 1 is missing. Write always emits EntityId and adds each optional field only when
 * its flag is set; SkillId and Target also need a non-null value.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Thrift;
using Thrift.Protocol;

namespace TaltaDor.Game {
  /// <summary>
  /// What the local player wants its character to do: use a skill (at the target place, if
  /// aimed), go to the target place, or go after the entity targetId.
  /// </summary>
  [Serializable]
  public class PlayerIntent : TAbstractBase, TBase {

    public short EntityId { get; set; }

    private string _skillId;
    public string SkillId {
      get {
        return _skillId;
      }
      set {
        // Any assignment, including one made by Read, marks field 2 for Write. Null still sets the
        // flag, hence the null test in Write.
        __isset.skillId = true;
        this._skillId = value;
      }
    }

    private Position _target;
    public Position Target {
      get {
        return _target;
      }
      set {
        __isset.target = true;
        this._target = value;
      }
    }

    private short _targetId;
    public short TargetId {
      get {
        return _targetId;
      }
      set {
        // TargetId is a short with no null state, so this flag is the only way Write can tell an
        // unset target id from 0.
        __isset.targetId = true;
        this._targetId = value;
      }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset {
      public bool skillId;
      public bool target;
      public bool targetId;
    }

    public PlayerIntent() {
    }

    public void Read (TProtocol iprot) {
      bool isset_entityId = false;
      TField field;
      iprot.ReadStructBegin();
      while (true) {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) {
          break;
        }
        switch (field.ID) {
          case 1:
            if (field.Type == TType.I16) {
              EntityId = iprot.ReadI16();
              isset_entityId = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 2:
            if (field.Type == TType.String) {
              SkillId = iprot.ReadString();
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 3:
            if (field.Type == TType.Struct) {
              // Target is a nested Position struct: a new instance is created and reads its own
              // bytes from the same protocol through Position.Read.
              Target = new Position();
              Target.Read(iprot);
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 4:
            if (field.Type == TType.I16) {
              TargetId = iprot.ReadI16();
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
      // Only EntityId is required, so an intent with none of fields 2 to 4 still reads without
      // error.
      if (!isset_entityId)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
    }

    public void Write(TProtocol oprot) {
      TStruct struc = new TStruct("PlayerIntent");
      oprot.WriteStructBegin(struc);
      TField field = new TField();
      field.Name = "entityId";
      field.Type = TType.I16;
      field.ID = 1;
      oprot.WriteFieldBegin(field);
      oprot.WriteI16(EntityId);
      oprot.WriteFieldEnd();
      if (SkillId != null && __isset.skillId) {
        field.Name = "skillId";
        field.Type = TType.String;
        field.ID = 2;
        oprot.WriteFieldBegin(field);
        oprot.WriteString(SkillId);
        oprot.WriteFieldEnd();
      }
      if (Target != null && __isset.target) {
        field.Name = "target";
        field.Type = TType.Struct;
        field.ID = 3;
        oprot.WriteFieldBegin(field);
        Target.Write(oprot);
        oprot.WriteFieldEnd();
      }
      // Unlike the two reference fields, this one needs only the flag. For example, TargetId set
      // to 0 through the property is written as field 4 with value 0.
      if (__isset.targetId) {
        field.Name = "targetId";
        field.Type = TType.I16;
        field.ID = 4;
        oprot.WriteFieldBegin(field);
        oprot.WriteI16(TargetId);
        oprot.WriteFieldEnd();
      }
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    public override string ToString() {
      StringBuilder __sb = new StringBuilder("PlayerIntent(");
      __sb.Append("EntityId: ");
      __sb.Append(this.EntityId);
      __sb.Append(",SkillId: ");
      __sb.Append(this.SkillId);
      __sb.Append(",Target: ");
      // Target is checked for null before ToString is called, while a null SkillId is appended as
      // nothing and shows as an empty value.
      __sb.Append(this.Target == null ? "<null>" : this.Target.ToString());
      __sb.Append(",TargetId: ");
      __sb.Append(this.TargetId);
      __sb.Append(")");
      return __sb.ToString();
    }
  }
}
