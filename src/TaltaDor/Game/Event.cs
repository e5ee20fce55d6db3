/*
 * Describes one game event: a required event type and entity id, followed by eleven optional
 * fields. These cover positions, string ids, stamina and speed numbers, an effect type and value,
 * and a 16-bit interactive id. Each optional property setter raises its flag in __isset, and Read
 * fills optional fields through those setters, so the flags record which fields arrived. Write
 * always sends type and entity id, then each optional field whose flag is raised; reference fields
 * must also be non-null. Read throws INVALID_DATA only when type or entity id is missing.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Thrift;
using Thrift.Protocol;

namespace TaltaDor.Game {
  [Serializable]
  public class Event : TAbstractBase, TBase {

    public EventType Type { get; set; }

    public short EntityId { get; set; }

    /// <summary>
    /// Each optional field keeps a backing field so its setter can raise the matching flag. Reading
    /// Position when it was never set returns null.
    /// </summary>
    private Position _position;
    public Position Position {
      get {
        return _position;
      }
      set {
        __isset.position = true;
        this._position = value;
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

    private string _skillId;
    public string SkillId {
      get {
        return _skillId;
      }
      set {
        __isset.skillId = true;
        this._skillId = value;
      }
    }

    private string _skinId;
    public string SkinId {
      get {
        return _skinId;
      }
      set {
        __isset.skinId = true;
        this._skinId = value;
      }
    }

    private string _ownerId;
    public string OwnerId {
      get {
        return _ownerId;
      }
      set {
        __isset.ownerId = true;
        this._ownerId = value;
      }
    }

    /// <summary>
    /// For the numeric optionals, the flag is the only sign of presence. A Stamina of 0 that was
    /// set is sent, but an unset one is not.
    /// </summary>
    private int _stamina;
    public int Stamina {
      get {
        return _stamina;
      }
      set {
        __isset.stamina = true;
        this._stamina = value;
      }
    }

    private int _maxStamina;
    public int MaxStamina {
      get {
        return _maxStamina;
      }
      set {
        __isset.maxStamina = true;
        this._maxStamina = value;
      }
    }

    private int _speed;
    public int Speed {
      get {
        return _speed;
      }
      set {
        __isset.speed = true;
        this._speed = value;
      }
    }

    /// <summary>
    /// The enum type comes from the DataModel namespace. Like Type, it crosses the wire as an i32
    /// cast with no range check.
    /// </summary>
    private TaltaDor.DataModel.EffectType _effectType;
    public TaltaDor.DataModel.EffectType EffectType {
      get {
        return _effectType;
      }
      set {
        __isset.effectType = true;
        this._effectType = value;
      }
    }

    private double _effectValue;
    public double EffectValue {
      get {
        return _effectValue;
      }
      set {
        __isset.effectValue = true;
        this._effectValue = value;
      }
    }

    private short _interactiveId;
    public short InteractiveId {
      get {
        return _interactiveId;
      }
      set {
        __isset.interactiveId = true;
        this._interactiveId = value;
      }
    }

    /// <summary>
    /// Flags are never cleared in this class. Once a property is assigned, even to its default or
    /// to null, its flag stays true for the life of the instance.
    /// </summary>
    public Isset __isset;
    [Serializable]
    public struct Isset {
      public bool position;
      public bool target;
      public bool skillId;
      public bool skinId;
      public bool ownerId;
      public bool stamina;
      public bool maxStamina;
      public bool speed;
      public bool effectType;
      public bool effectValue;
      public bool interactiveId;
    }

    public Event() {
    }

    public void Read (TProtocol iprot) {
      // Only these two are checked after the loop, so an event with no optional fields at all
      // reads successfully.
      bool isset_type = false;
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
            if (field.Type == TType.I32) {
              // An i32 with no EventType name is stored as is, and ToString prints it as a number.
              Type = (EventType)iprot.ReadI32();
              isset_type = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 2:
            if (field.Type == TType.I16) {
              EntityId = iprot.ReadI16();
              isset_entityId = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 3:
            if (field.Type == TType.Struct) {
              // Position and Target are both Position structs. Each occurrence builds a fresh
              // object, so a repeated id replaces the earlier one.
              Position = new Position();
              Position.Read(iprot);
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 4:
            if (field.Type == TType.Struct) {
              Target = new Position();
              Target.Read(iprot);
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 5:
            if (field.Type == TType.String) {
              // Reading a string field sets the value and its flag together, so a received empty
              // string is still sent back on Write.
              SkillId = iprot.ReadString();
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 6:
            if (field.Type == TType.String) {
              SkinId = iprot.ReadString();
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 7:
            if (field.Type == TType.String) {
              OwnerId = iprot.ReadString();
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 8:
            if (field.Type == TType.I32) {
              // A mistyped optional field is skipped and its flag stays false, so Write later
              // omits it rather than failing.
              Stamina = iprot.ReadI32();
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 9:
            if (field.Type == TType.I32) {
              MaxStamina = iprot.ReadI32();
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 10:
            if (field.Type == TType.I32) {
              // Speed, like Stamina and MaxStamina, is read as an i32 and stored through its
              // setter, which raises the flag.
              Speed = iprot.ReadI32();
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 11:
            if (field.Type == TType.I32) {
              EffectType = (TaltaDor.DataModel.EffectType)iprot.ReadI32();
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 12:
            if (field.Type == TType.Double) {
              // EffectValue is the only double here. It must arrive as TType.Double, not as an
              // integer type.
              EffectValue = iprot.ReadDouble();
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 13:
            if (field.Type == TType.I16) {
              // InteractiveId is 16-bit both on the wire and in memory, the same I16 encoding as
              // EntityId.
              InteractiveId = iprot.ReadI16();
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
      // Checked after ReadStructEnd, so the struct is fully consumed before the throw.
      if (!isset_type)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_entityId)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
    }

    public void Write(TProtocol oprot) {
      TStruct struc = new TStruct("Event");
      oprot.WriteStructBegin(struc);
      TField field = new TField();
      field.Name = "type";
      field.Type = TType.I32;
      field.ID = 1;
      oprot.WriteFieldBegin(field);
      // Type and EntityId carry no flags and are always written, so unassigned ones go out as 0.
      oprot.WriteI32((int)Type);
      oprot.WriteFieldEnd();
      field.Name = "entityId";
      field.Type = TType.I16;
      field.ID = 2;
      oprot.WriteFieldBegin(field);
      oprot.WriteI16(EntityId);
      oprot.WriteFieldEnd();
      // Reference fields need both tests, since assigning null leaves the flag true. The
      // value-type fields below test only the flag.
      if (Position != null && __isset.position) {
        field.Name = "position";
        field.Type = TType.Struct;
        field.ID = 3;
        oprot.WriteFieldBegin(field);
        Position.Write(oprot);
        oprot.WriteFieldEnd();
      }
      if (Target != null && __isset.target) {
        field.Name = "target";
        field.Type = TType.Struct;
        field.ID = 4;
        oprot.WriteFieldBegin(field);
        Target.Write(oprot);
        oprot.WriteFieldEnd();
      }
      if (SkillId != null && __isset.skillId) {
        field.Name = "skillId";
        field.Type = TType.String;
        field.ID = 5;
        oprot.WriteFieldBegin(field);
        oprot.WriteString(SkillId);
        oprot.WriteFieldEnd();
      }
      if (SkinId != null && __isset.skinId) {
        field.Name = "skinId";
        field.Type = TType.String;
        field.ID = 6;
        oprot.WriteFieldBegin(field);
        oprot.WriteString(SkinId);
        oprot.WriteFieldEnd();
      }
      if (OwnerId != null && __isset.ownerId) {
        field.Name = "ownerId";
        field.Type = TType.String;
        field.ID = 7;
        oprot.WriteFieldBegin(field);
        oprot.WriteString(OwnerId);
        oprot.WriteFieldEnd();
      }
      // Each numeric optional depends on its flag alone, so assigning 0 makes the field appear in
      // the stream.
      if (__isset.stamina) {
        field.Name = "stamina";
        field.Type = TType.I32;
        field.ID = 8;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32(Stamina);
        oprot.WriteFieldEnd();
      }
      if (__isset.maxStamina) {
        field.Name = "maxStamina";
        field.Type = TType.I32;
        field.ID = 9;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32(MaxStamina);
        oprot.WriteFieldEnd();
      }
      if (__isset.speed) {
        field.Name = "speed";
        field.Type = TType.I32;
        field.ID = 10;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32(Speed);
        oprot.WriteFieldEnd();
      }
      if (__isset.effectType) {
        field.Name = "effectType";
        field.Type = TType.I32;
        field.ID = 11;
        oprot.WriteFieldBegin(field);
        // The enum goes out as its underlying integer, which is what the cast in Read expects when
        // reading it back.
        oprot.WriteI32((int)EffectType);
        oprot.WriteFieldEnd();
      }
      if (__isset.effectValue) {
        field.Name = "effectValue";
        field.Type = TType.Double;
        field.ID = 12;
        oprot.WriteFieldBegin(field);
        oprot.WriteDouble(EffectValue);
        oprot.WriteFieldEnd();
      }
      if (__isset.interactiveId) {
        field.Name = "interactiveId";
        field.Type = TType.I16;
        field.ID = 13;
        oprot.WriteFieldBegin(field);
        oprot.WriteI16(InteractiveId);
        oprot.WriteFieldEnd();
      }
      // Optional fields are emitted in ascending id order from 3 to 13. Absent ones are left out,
      // with no placeholder.
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    public override string ToString() {
      StringBuilder __sb = new StringBuilder("Event(");
      __sb.Append("Type: ");
      __sb.Append(this.Type);
      __sb.Append(",EntityId: ");
      __sb.Append(this.EntityId);
      __sb.Append(",Position: ");
      // ToString shows every property whether or not its flag is set, so here an unset numeric
      // reads as 0 and cannot be told apart from a set 0.
      __sb.Append(this.Position == null ? "<null>" : this.Position.ToString());
      __sb.Append(",Target: ");
      __sb.Append(this.Target == null ? "<null>" : this.Target.ToString());
      __sb.Append(",SkillId: ");
      __sb.Append(this.SkillId);
      __sb.Append(",SkinId: ");
      __sb.Append(this.SkinId);
      __sb.Append(",OwnerId: ");
      __sb.Append(this.OwnerId);
      __sb.Append(",Stamina: ");
      __sb.Append(this.Stamina);
      __sb.Append(",MaxStamina: ");
      __sb.Append(this.MaxStamina);
      __sb.Append(",Speed: ");
      __sb.Append(this.Speed);
      __sb.Append(",EffectType: ");
      __sb.Append(this.EffectType);
      __sb.Append(",EffectValue: ");
      __sb.Append(this.EffectValue);
      __sb.Append(",InteractiveId: ");
      // Enum values print by name when they have one, and strings that are null append nothing.
      __sb.Append(this.InteractiveId);
      __sb.Append(")");
      return __sb.ToString();
    }
  }
}
