/*
 * Holds a rarity value, its maximum level and four optional integer adjustments, and serializes
 * them over Thrift. Rarity and MaxLevel are required and are checked after Read's loop. Each
 * optional integer has an __isset flag that its setter turns on. Since an int cannot be null,
 * Write decides whether to send an optional value on the flag alone, which keeps an explicit zero
 * apart from an unset value on the wire.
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
  public class RarityEntry : TAbstractBase, TBase
  {
    /// <summary>
    /// Backing fields for the optional integers. Each starts at 0 and changes only through its
    /// property, which also sets the matching flag.
    /// </summary>
    private int _baseStaminaUpdate;
    private int _baseAttackUpdate;
    private int _dupeLimit;
    private int _dupeMaxLevelUpdate;
    /// <summary>
    /// Presence flags for fields 3 to 6. Because the struct is public, clearing a flag directly
    /// makes Write skip that field even though its value remains.
    /// </summary>
    public Isset __isset;
    [Serializable]
    public struct Isset {
      public bool baseStaminaUpdate;
      public bool baseAttackUpdate;
      public bool dupeLimit;
      public bool dupeMaxLevelUpdate;
    }

    public RarityEntry() {
    }

    /// <summary>
    /// Sets only the two required fields. All four flags start false, so an entry written right
    /// away carries just fields 1 and 2.
    /// </summary>
    public RarityEntry(Rarity rarity, int maxLevel) : this() {
      this.Rarity = rarity;
      this.MaxLevel = maxLevel;
    }

    public Rarity Rarity { get; set; }

    public int MaxLevel { get; set; }

    public int BaseStaminaUpdate
    {
      get
      {
        return _baseStaminaUpdate;
      }
      set
      {
        // The flag is the only way to tell a set 0 from an unset one, since the getter returns 0
        // in both cases.
        __isset.baseStaminaUpdate = true;
        this._baseStaminaUpdate = value;
      }
    }

    public int BaseAttackUpdate
    {
      get
      {
        return _baseAttackUpdate;
      }
      set
      {
        __isset.baseAttackUpdate = true;
        this._baseAttackUpdate = value;
      }
    }

    public int DupeLimit
    {
      get
      {
        return _dupeLimit;
      }
      set
      {
        __isset.dupeLimit = true;
        this._dupeLimit = value;
      }
    }

    public int DupeMaxLevelUpdate
    {
      get
      {
        return _dupeMaxLevelUpdate;
      }
      set
      {
        __isset.dupeMaxLevelUpdate = true;
        this._dupeMaxLevelUpdate = value;
      }
    }

    public void Read (TProtocol iprot)
    {
      // Only the two required fields have locals. The optional ones may be absent without error.
      bool isset_rarity = false;
      bool isset_maxLevel = false;
      TField field;
      iprot.ReadStructBegin();
      while (true)
      {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) { 
          break;
        }
        switch (field.ID)
        {
          case 1:
            if (field.Type == TType.I32) {
              // Any 32-bit number is accepted as a Rarity, since the enum cast does no range
              // check.
              Rarity = (Rarity)iprot.ReadI32();
              isset_rarity = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 2:
            if (field.Type == TType.I32) {
              MaxLevel = iprot.ReadI32();
              isset_maxLevel = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 3:
            if (field.Type == TType.I32) {
              // Reading through the setter marks the field present, so Write sends it back. For
              // example, reading baseStaminaUpdate = 0 makes Write emit field 3 with the value 0
              // rather than omit it.
              BaseStaminaUpdate = iprot.ReadI32();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 4:
            if (field.Type == TType.I32) {
              BaseAttackUpdate = iprot.ReadI32();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 5:
            if (field.Type == TType.I32) {
              DupeLimit = iprot.ReadI32();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 6:
            if (field.Type == TType.I32) {
              DupeMaxLevelUpdate = iprot.ReadI32();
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
      // For example, a stream with only field 2 fails here at the Rarity check, after MaxLevel has
      // already been set on the object.
      if (!isset_rarity)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_maxLevel)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
    }

    public void Write(TProtocol oprot) {
      TStruct struc = new TStruct("RarityEntry");
      oprot.WriteStructBegin(struc);
      TField field = new TField();
      field.Name = "rarity";
      field.Type = TType.I32;
      field.ID = 1;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32((int)Rarity);
      oprot.WriteFieldEnd();
      field.Name = "maxLevel";
      field.Type = TType.I32;
      field.ID = 2;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32(MaxLevel);
      oprot.WriteFieldEnd();
      // The flag alone decides. For example, DupeLimit set to 0 is written as field 5 with the
      // value 0, while a DupeLimit that was never set sends nothing.
      if (__isset.baseStaminaUpdate) {
        field.Name = "baseStaminaUpdate";
        field.Type = TType.I32;
        field.ID = 3;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32(BaseStaminaUpdate);
        oprot.WriteFieldEnd();
      }
      if (__isset.baseAttackUpdate) {
        field.Name = "baseAttackUpdate";
        field.Type = TType.I32;
        field.ID = 4;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32(BaseAttackUpdate);
        oprot.WriteFieldEnd();
      }
      if (__isset.dupeLimit) {
        field.Name = "dupeLimit";
        field.Type = TType.I32;
        field.ID = 5;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32(DupeLimit);
        oprot.WriteFieldEnd();
      }
      if (__isset.dupeMaxLevelUpdate) {
        field.Name = "dupeMaxLevelUpdate";
        field.Type = TType.I32;
        field.ID = 6;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32(DupeMaxLevelUpdate);
        oprot.WriteFieldEnd();
      }
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    /// <summary>
    /// An unset optional value prints as 0, the same as a set 0. Check __isset to tell them apart.
    /// </summary>
    public override string ToString() {
      StringBuilder __sb = new StringBuilder("RarityEntry(");
      __sb.Append("Rarity: ");
      __sb.Append(Rarity);
      __sb.Append(",MaxLevel: ");
      __sb.Append(MaxLevel);
      __sb.Append(",BaseStaminaUpdate: ");
      __sb.Append(BaseStaminaUpdate);
      __sb.Append(",BaseAttackUpdate: ");
      __sb.Append(BaseAttackUpdate);
      __sb.Append(",DupeLimit: ");
      __sb.Append(DupeLimit);
      __sb.Append(",DupeMaxLevelUpdate: ");
      __sb.Append(DupeMaxLevelUpdate);
      __sb.Append(")");
      return __sb.ToString();
    }
  }

}
