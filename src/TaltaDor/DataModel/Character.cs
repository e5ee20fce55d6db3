/*
 * Describes one character's ID, class, type, affinity, combat stats and skills, and carries it
 * over Thrift. Nine fields, IDs 1 to 9, are required, and Read throws INVALID_DATA if any of them
 * is missing. Field 10, DodgeSkill, is optional and is tracked through the __isset flag that its
 * setter raises. The display properties build translation keys and sprite ids from the stored
 * class, affinity and ID, and look up text through the per-scene TranslateScene singleton.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Thrift;
using Thrift.Protocol;

namespace TaltaDor.DataModel {
  [Serializable]
  public class Character : TAbstractBase, TBase {

    public string CharacterId { get; set; }

    public CharacterClass CharacterClass { get; set; }

    public CharacterType CharacterType { get; set; }

    public DamageAffinity Affinity { get; set; }

    public double BaseDamage { get; set; }

    public double BaseStamina { get; set; }

    public double Speed { get; set; }

    public double KnockbackResistance { get; set; }

    public List<string> AutoAttackSkills { get; set; }

    /// <summary>
    /// Backing field for DodgeSkill. Any assignment through the property, null included, marks the
    /// field as set.
    /// </summary>
    private string _dodgeSkill;
    public string DodgeSkill {
      get {
        return _dodgeSkill;
      }
      set {
        __isset.dodgeSkill = true;
        this._dodgeSkill = value;
      }
    }

    /// <summary>
    /// The key is built from the character ID: an ID of x1 gives hero_x1_name, which is then looked
    /// up through the scene's translator.
    /// </summary>
    public string name {
      get {
        return PerSceneSingleton<TranslateScene>.Instance.Get("hero_" + CharacterId + "_name");
      }
    }

    /// <summary>
    /// The class's enum name is lowercased into the key, so Blaster looks up class_blaster_name.
    /// </summary>
    public string ClassName {
      get {
        return PerSceneSingleton<TranslateScene>.Instance.Get("class_" + CharacterClass.ToString().ToLower() + "_name");
      }
    }

    /// <summary>
    /// Class and affinity icons share the generic hero icon atlas, named by class or affinity.
    /// </summary>
    public static UISpriteProxy.SpriteId ClassIconFor(CharacterClass characterClass) {
      // For Bruiser this gives the sprite class_bruiser in the generic atlas, the same sprite that
      // ClassIcon returns for a Bruiser character.
      return new UISpriteProxy.SpriteId {
        assetName = (AssetId)GenericIconAtlas,
        spriteName = "class_" + characterClass.ToString().ToLower()
      };
    }

    public UISpriteProxy.SpriteId ClassIcon {
      get {
        return ClassIconFor(CharacterClass);
      }
    }

    /// <summary>
    /// Built like the class icon, but from the affinity. An affinity cast from an integer with no
    /// matching member prints as digits, giving a name such as affinity_7.
    /// </summary>
    public UISpriteProxy.SpriteId AffinityIcon {
      get {
        return new UISpriteProxy.SpriteId {
          assetName = (AssetId)GenericIconAtlas,
          spriteName = "affinity_" + Affinity.ToString().ToLower()
        };
      }
    }

    /// <summary>
    /// ClassIconFor and AffinityIcon both cast this path to AssetId, so both kinds of icon point at
    /// this one atlas asset.
    /// </summary>
    private const string GenericIconAtlas = "Assets/Asset Bundles/Heroes/Generic/Generic icon Atlas.prefab";

    /// <summary>
    /// Presence flags for optional fields. Only dodgeSkill has one, because the other nine fields
    /// are required.
    /// </summary>
    public Isset __isset;
    [Serializable]
    public struct Isset {
      public bool dodgeSkill;
    }

    public Character() {
    }

    /// <summary>
    /// Required fields are tracked in local flags rather than __isset, and are checked only after
    /// the stop marker ends the loop.
    /// </summary>
    public void Read (TProtocol iprot) {
      bool isset_characterId = false;
      bool isset_characterClass = false;
      bool isset_characterType = false;
      bool isset_affinity = false;
      bool isset_baseDamage = false;
      bool isset_baseStamina = false;
      bool isset_speed = false;
      bool isset_knockbackResistance = false;
      bool isset_autoAttackSkills = false;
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
              CharacterId = iprot.ReadString();
              isset_characterId = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 2:
            if (field.Type == TType.I32) {
              CharacterClass = (CharacterClass)iprot.ReadI32();
              isset_characterClass = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 3:
            if (field.Type == TType.I32) {
              CharacterType = (CharacterType)iprot.ReadI32();
              isset_characterType = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 4:
            if (field.Type == TType.I32) {
              // Like the other enum fields, the integer is cast without a range check.
              Affinity = (DamageAffinity)iprot.ReadI32();
              isset_affinity = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 5:
            if (field.Type == TType.Double) {
              BaseDamage = iprot.ReadDouble();
              isset_baseDamage = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 6:
            if (field.Type == TType.Double) {
              BaseStamina = iprot.ReadDouble();
              isset_baseStamina = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 7:
            if (field.Type == TType.Double) {
              Speed = iprot.ReadDouble();
              isset_speed = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 8:
            if (field.Type == TType.Double) {
              KnockbackResistance = iprot.ReadDouble();
              isset_knockbackResistance = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 9:
            if (field.Type == TType.List) {
              {
                // A new list replaces any earlier one, so a repeated field 9 keeps only the last
                // list. An empty list still counts as present.
                AutoAttackSkills = new List<string>();
                TList _list0 = iprot.ReadListBegin();
                // Loops over the element count taken from the list header and reads each element
                // as a string.
                for( int _i1 = 0; _i1 < _list0.Count; ++_i1)
                {
                  string _elem2 = null;
                  _elem2 = iprot.ReadString();
                  AutoAttackSkills.Add(_elem2);
                }
                iprot.ReadListEnd();
              }
              isset_autoAttackSkills = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 10:
            if (field.Type == TType.String) {
              // Assigning through the property sets __isset.dodgeSkill, so a DodgeSkill read here
              // is written out again by Write.
              DodgeSkill = iprot.ReadString();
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
      // Every check throws the same INVALID_DATA, so the exception does not say which field was
      // missing.
      if (!isset_characterId)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_characterClass)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_characterType)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_affinity)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_baseDamage)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_baseStamina)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_speed)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_knockbackResistance)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_autoAttackSkills)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
    }

    /// <summary>
    /// The required fields go out unconditionally. AutoAttackSkills must be non-null here, because
    /// its Count is read for the list header.
    /// </summary>
    public void Write(TProtocol oprot) {
      TStruct struc = new TStruct("Character");
      oprot.WriteStructBegin(struc);
      TField field = new TField();
      field.Name = "characterId";
      field.Type = TType.String;
      field.ID = 1;
      oprot.WriteFieldBegin(field);
      oprot.WriteString(CharacterId);
      oprot.WriteFieldEnd();
      field.Name = "characterClass";
      field.Type = TType.I32;
      field.ID = 2;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32((int)CharacterClass);
      oprot.WriteFieldEnd();
      field.Name = "characterType";
      field.Type = TType.I32;
      field.ID = 3;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32((int)CharacterType);
      oprot.WriteFieldEnd();
      field.Name = "affinity";
      field.Type = TType.I32;
      field.ID = 4;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32((int)Affinity);
      oprot.WriteFieldEnd();
      field.Name = "baseDamage";
      field.Type = TType.Double;
      field.ID = 5;
      oprot.WriteFieldBegin(field);
      oprot.WriteDouble(BaseDamage);
      oprot.WriteFieldEnd();
      field.Name = "baseStamina";
      field.Type = TType.Double;
      field.ID = 6;
      oprot.WriteFieldBegin(field);
      oprot.WriteDouble(BaseStamina);
      oprot.WriteFieldEnd();
      field.Name = "speed";
      field.Type = TType.Double;
      field.ID = 7;
      oprot.WriteFieldBegin(field);
      oprot.WriteDouble(Speed);
      oprot.WriteFieldEnd();
      field.Name = "knockbackResistance";
      field.Type = TType.Double;
      field.ID = 8;
      oprot.WriteFieldBegin(field);
      oprot.WriteDouble(KnockbackResistance);
      oprot.WriteFieldEnd();
      field.Name = "autoAttackSkills";
      field.Type = TType.List;
      field.ID = 9;
      oprot.WriteFieldBegin(field);
      {
        // The header records String elements and the current count, which Read uses to know how
        // many strings follow.
        oprot.WriteListBegin(new TList(TType.String, AutoAttackSkills.Count));
        foreach (string _iter0 in AutoAttackSkills)
        {
          oprot.WriteString(_iter0);
        }
        oprot.WriteListEnd();
      }
      oprot.WriteFieldEnd();
      // DodgeSkill is written only if it is non-null and was assigned through its setter. Setting
      // it to null marks it as set but still leaves it out.
      if (DodgeSkill != null && __isset.dodgeSkill) {
        field.Name = "dodgeSkill";
        field.Type = TType.String;
        field.ID = 10;
        oprot.WriteFieldBegin(field);
        oprot.WriteString(DodgeSkill);
        oprot.WriteFieldEnd();
      }
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    public override string ToString() {
      StringBuilder __sb = new StringBuilder("Character(");
      __sb.Append("CharacterId: ");
      __sb.Append(this.CharacterId);
      __sb.Append(",CharacterClass: ");
      __sb.Append(this.CharacterClass);
      __sb.Append(",CharacterType: ");
      __sb.Append(this.CharacterType);
      __sb.Append(",Affinity: ");
      __sb.Append(this.Affinity);
      __sb.Append(",BaseDamage: ");
      __sb.Append(this.BaseDamage);
      __sb.Append(",BaseStamina: ");
      __sb.Append(this.BaseStamina);
      __sb.Append(",Speed: ");
      __sb.Append(this.Speed);
      __sb.Append(",KnockbackResistance: ");
      __sb.Append(this.KnockbackResistance);
      __sb.Append(",AutoAttackSkills: ");
      // Appending the list object adds the list's type name, not its elements.
      __sb.Append(this.AutoAttackSkills);
      __sb.Append(",DodgeSkill: ");
      __sb.Append(this.DodgeSkill);
      __sb.Append(")");
      return __sb.ToString();
    }
  }
}
