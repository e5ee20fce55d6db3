/*
 * Holds one character skin as a Thrift struct and derives asset paths and sprite ids for it from
 * its ids. SkinId, CharacterId, PrefabId, Rarity, StageChangeRatio, EnemyTargetType and SkillIds
 * are required, and the other fields are optional. Each optional setter raises a flag in __isset,
 * and Write checks that flag before sending the field. Read fills the properties by field ID and
 * throws if any required field is absent. The sprite properties fall back along a fixed chain:
 * RewardImage to StoreForeground to Preview, and StoreBackground to StoreForeground. Character
 * looks up the owning character in Model.Instance once it exists and caches it.
 */
using System;
using System.Text;
using System.Collections.Generic;
using Thrift;
using Thrift.Protocol;

namespace TaltaDor.DataModel {
  [Serializable]
  public class CharacterSkin : TAbstractBase, TBase {
    public string SkinId { get; set; }
    public string CharacterId { get; set; }
    public string PrefabId { get; set; }
    public Rarity Rarity { get; set; }

    private string _modelAsset;
    public string ModelAsset {
      get {
        return _modelAsset;
      }
      // Raising the flag before storing means Write will emit field 5. Assigning null still raises
      // the flag, but Write also skips a null value, so the field is dropped.
      set {
        __isset.modelAsset = true;
        this._modelAsset = value;
      }
    }

    private string _iconSprite;
    public string IconSprite {
      get {
        return _iconSprite;
      }
      set {
        __isset.iconSprite = true;
        this._iconSprite = value;
      }
    }

    /// <summary>
    /// This is required and has no flag, so Write always sends it, even when it still holds its
    /// default 0.
    /// </summary>
    public double StageChangeRatio { get; set; }

    private string _stageChangeSkin;
    public string StageChangeSkin {
      get {
        return _stageChangeSkin;
      }
      set {
        __isset.stageChangeSkin = true;
        this._stageChangeSkin = value;
      }
    }

    public EnemyTargetType EnemyTargetType { get; set; }

    private List<string> _vfxGeneric;
    public List<string> VfxGeneric {
      get {
        return _vfxGeneric;
      }
      set {
        __isset.vfxGeneric = true;
        this._vfxGeneric = value;
      }
    }

    /// <summary>
    /// This is required, and Write reads SkillIds.Count without a null check, so it must be
    /// assigned before Write is called.
    /// </summary>
    public List<string> SkillIds { get; set; }

    /// <summary>
    /// As a value type this is guarded only by its flag in Write. Setting it to 0.0 still causes
    /// 0.0 to be written.
    /// </summary>
    private double _dropChance;
    public double DropChance {
      get {
        return _dropChance;
      }
      set {
        __isset.dropChance = true;
        this._dropChance = value;
      }
    }

    private string _lootGroupId;
    public string LootGroupId {
      get {
        return _lootGroupId;
      }
      set {
        __isset.lootGroupId = true;
        this._lootGroupId = value;
      }
    }

    private int _numDrops;
    public int NumDrops {
      get {
        return _numDrops;
      }
      set {
        __isset.numDrops = true;
        this._numDrops = value;
      }
    }

    /// <summary>
    /// The translation key is built from both ids, e.g. CharacterId "knight" and SkinId "gold" give
    /// the key "hero_knight_gold_name".
    /// </summary>
    public string name
    {
      get
      {
        return PerSceneSingleton<TranslateScene>.Instance.Get("hero_" + CharacterId + "_" + this.SkinId + "_name");
      }
    }

    public string GameModelPath
    {
      get
      {
        // With ModelAsset "knight_a" this gives "Assets/Asset
        // Bundles/knight_a_in_game_model.prefab". If ModelAsset is null, the placeholder becomes
        // empty.
        return string.Format("Assets/Asset Bundles/{0}_in_game_model.prefab", this.ModelAsset);
      }
    }

    /// <summary>
    /// Only the first "_bot" is removed, and matching is case-sensitive. For example, "archer_bot"
    /// gives "archer" and "a_bot_bot" gives "a_bot". Any occurrence counts, so "x_bottom" gives
    /// "xtom". A null input throws NullReferenceException.
    /// </summary>
    private string deBotString(string input){
      int botStartIndex = input.IndexOf ("_bot");
      string ret = (botStartIndex < 0) ? input : input.Remove (botStartIndex, "_bot".Length);
      return ret;
    }

    public string IconAtlas
    {
      get
      {
        // The same cleaned id fills both placeholders, once as folder and once as file name. For
        // example, CharacterId "archer_bot" ends up in ".../Heroes/X/X icon Atlas.prefab", where X
        // is "archer" after UppercaseFirst.
        return string.Format ("Assets/Asset Bundles/Heroes/{0}/{0} icon Atlas.prefab", this.deBotString(this.CharacterId).UppercaseFirst ());
      }
    }

    public string PreviewAtlas
    {
      get
      {
        return string.Format ("Assets/Asset Bundles/Heroes/{0}/{0} preview Atlas.prefab", this.deBotString(this.CharacterId).UppercaseFirst ());
      }
    }

    public string PreviewSprite
    {
      get
      {
        // "_bot" is stripped before lowercasing, so an uppercase "_BOT" is not removed and ends up
        // in the result in lowercase.
        return deBotString(this.SkinId).ToLower () + "_preview";
      }
    }

    public UISpriteProxy.SpriteId Preview
    {
      get
      {
        // This is the last step of the fallback chain used by RewardImage, StoreForeground and
        // StoreBackground. It is returned without an Exists check.
        return new UISpriteProxy.SpriteId()
        {
          assetName = PreviewAtlas,
          spriteName = PreviewSprite
        };
      }
    }

    public UISpriteProxy.SpriteId Icon
    {
      get
      {
        // Unlike Preview, the sprite name is taken as stored rather than derived. It is null if
        // IconSprite was never set.
        return new UISpriteProxy.SpriteId()
        {
          assetName = IconAtlas,
          spriteName = IconSprite
        };
      }
    }

    public UISpriteProxy.SpriteId RewardImage
    {
      get
      {
        // Unlike the preview and icon paths, neither CharacterId nor SkinId has "_bot" stripped
        // here.
        var result = new UISpriteProxy.SpriteId () {
          assetName = string.Format ("Assets/Asset Bundles/Heroes/{0}/{0} reward Atlas.prefab", this.CharacterId.UppercaseFirst ()),
          spriteName = this.SkinId.ToLower () + "_reward"
        };
        // If the reward sprite is missing, StoreForeground is used, which may itself fall back to
        // Preview. One access can therefore run up to two Exists checks.
        if (result.Exists ())
          return result;
        else
          return this.StoreForeground;
      }
    }

    public UISpriteProxy.SpriteId StoreForeground
    {
      get
      {
        var result = new UISpriteProxy.SpriteId () {
          assetName = string.Format ("Assets/Asset Bundles/Heroes/{0}/{0} store_front Atlas.prefab", this.CharacterId.UppercaseFirst ()),
          spriteName = this.SkinId.ToLower () + "_store_front"
        };
        // A missing store-front sprite falls back to Preview, which is not checked further.
        if (result.Exists ())
          return result;
        else
          return this.Preview;
      }
    }

    public UISpriteProxy.SpriteId StoreBackground
    {
      get
      {
        var result = new UISpriteProxy.SpriteId () {
          assetName = string.Format ("Assets/Asset Bundles/Heroes/{0}/{0} store_back Atlas.prefab", this.CharacterId.UppercaseFirst ()),
          spriteName = this.SkinId.ToLower () + "_store_back"
        };
        // The fallback is the foreground image, so a missing back sprite can still end at Preview
        // through StoreForeground.
        if (result.Exists ())
          return result;
        else
          return this.StoreForeground;
      }
    }

    /// <summary>
    /// This is the lazily filled cache for the Character property. Nothing clears it if CharacterId
    /// changes later.
    /// </summary>
    private Character character;
    public Character Character
    {
      get
      {
        // Only a non-null result counts as cached, so a missed lookup or an unavailable Model is
        // retried on every access.
        if (this.character != null)
          return this.character;

        Model model = Model.Instance;
        if (model == null) return null;

        // TryGetValue writes straight into the cache field, so a hit is stored for all later
        // calls.
        model.Characters.TryGetValue (this.CharacterId, out this.character);
        return this.character;
      }
    }

    /// <summary>
    /// These flags record which optional fields were assigned through their setters; Read sets them
    /// the same way. Being a struct, all flags start false.
    /// </summary>
    public Isset __isset;

    public CharacterSkin() {
    }

    /// <summary>
    /// Only the required fields are set here, so every optional flag stays false and Write omits
    /// those fields until their setters run.
    /// </summary>
    public CharacterSkin(string skinId, string characterId, string prefabId, Rarity rarity, double stageChangeRatio, EnemyTargetType enemyTargetType, List<string> skillIds) : this() {
      this.SkinId = skinId;
      this.CharacterId = characterId;
      this.PrefabId = prefabId;
      this.Rarity = rarity;
      this.StageChangeRatio = stageChangeRatio;
      this.EnemyTargetType = enemyTargetType;
      this.SkillIds = skillIds;
    }

    /// <summary>
    /// Reads fields until the Stop marker. A known ID with the expected wire type is stored; a
    /// wrong type or unknown ID is skipped, so extra fields from other schemas are tolerated. The
    /// required fields are checked only after the whole struct is read.
    /// </summary>
    public void Read (TProtocol iprot) {
      // These local flags cover only the required fields. Optional fields record themselves
      // through their setters into __isset.
      bool isset_skinId = false;
      bool isset_characterId = false;
      bool isset_prefabId = false;
      bool isset_rarity = false;
      bool isset_stageChangeRatio = false;
      bool isset_enemyTargetType = false;
      bool isset_skillIds = false;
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
            // A required field that arrives with the wrong type is skipped, so its flag stays
            // false and the check after the loop throws.
            if (field.Type == TType.String) {
              SkinId = iprot.ReadString();
              isset_skinId = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 2:
            if (field.Type == TType.String) {
              CharacterId = iprot.ReadString();
              isset_characterId = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 3:
            if (field.Type == TType.String) {
              PrefabId = iprot.ReadString();
              isset_prefabId = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 4:
            if (field.Type == TType.I32) {
              // The int is cast without a range check, so any value, including undefined ones, is
              // accepted into the enum.
              Rarity = (Rarity)iprot.ReadI32();
              isset_rarity = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 5:
            if (field.Type == TType.String) {
              ModelAsset = iprot.ReadString();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 6:
            if (field.Type == TType.String) {
              IconSprite = iprot.ReadString();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 7:
            if (field.Type == TType.Double) {
              StageChangeRatio = iprot.ReadDouble();
              isset_stageChangeRatio = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 8:
            if (field.Type == TType.String) {
              StageChangeSkin = iprot.ReadString();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 9:
            if (field.Type == TType.I32) {
              EnemyTargetType = (EnemyTargetType)iprot.ReadI32();
              isset_enemyTargetType = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 10:
            if (field.Type == TType.List) {
              {
                // A new list replaces any earlier one, so if field 10 appears twice only the last
                // copy is kept.
                VfxGeneric = new List<string>();
                TList _list39 = iprot.ReadListBegin();
                // The loop reads exactly the element count given in the list header.
                for( int _i40 = 0; _i40 < _list39.Count; ++_i40)
                {
                  string _elem41 = null;
                  _elem41 = iprot.ReadString();
                  VfxGeneric.Add(_elem41);
                }
                iprot.ReadListEnd();
              }
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 11:
            if (field.Type == TType.List) {
              {
                SkillIds = new List<string>();
                TList _list42 = iprot.ReadListBegin();
                for( int _i43 = 0; _i43 < _list42.Count; ++_i43)
                {
                  string _elem44 = null;
                  _elem44 = iprot.ReadString();
                  SkillIds.Add(_elem44);
                }
                iprot.ReadListEnd();
              }
              // The flag is set only after the whole list has been read.
              isset_skillIds = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 12:
            if (field.Type == TType.Double) {
              DropChance = iprot.ReadDouble();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 13:
            if (field.Type == TType.String) {
              LootGroupId = iprot.ReadString();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 14:
            if (field.Type == TType.I32) {
              NumDrops = iprot.ReadI32();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          // Unknown IDs are skipped whatever their type, so the stream stays aligned for the next
          // field.
          default: 
            TProtocolUtil.Skip(iprot, field.Type);
            break;
        }
        iprot.ReadFieldEnd();
      }
      iprot.ReadStructEnd();
      // When one of these throws, the properties read so far have already been assigned on this
      // instance.
      if (!isset_skinId)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_characterId)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_prefabId)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_rarity)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_stageChangeRatio)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_enemyTargetType)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_skillIds)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
    }

    /// <summary>
    /// Writes the fields in ID order. The required ones are always written; an optional one is
    /// written only when its flag is set and, for reference types, it is non-null.
    /// </summary>
    public void Write(TProtocol oprot) {
      TStruct struc = new TStruct("CharacterSkin");
      oprot.WriteStructBegin(struc);
      TField field = new TField();
      field.Name = "skinId";
      field.Type = TType.String;
      field.ID = 1;
      oprot.WriteFieldBegin(field);
      oprot.WriteString(SkinId);
      oprot.WriteFieldEnd();
      field.Name = "characterId";
      field.Type = TType.String;
      field.ID = 2;
      oprot.WriteFieldBegin(field);
      oprot.WriteString(CharacterId);
      oprot.WriteFieldEnd();
      field.Name = "prefabId";
      field.Type = TType.String;
      field.ID = 3;
      oprot.WriteFieldBegin(field);
      oprot.WriteString(PrefabId);
      oprot.WriteFieldEnd();
      field.Name = "rarity";
      field.Type = TType.I32;
      field.ID = 4;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32((int)Rarity);
      oprot.WriteFieldEnd();
      // Both tests must pass: a flagged null is skipped, and a value stored without the flag never
      // appears here.
      if (ModelAsset != null && __isset.modelAsset) {
        field.Name = "modelAsset";
        field.Type = TType.String;
        field.ID = 5;
        oprot.WriteFieldBegin(field);
        oprot.WriteString(ModelAsset);
        oprot.WriteFieldEnd();
      }
      if (IconSprite != null && __isset.iconSprite) {
        field.Name = "iconSprite";
        field.Type = TType.String;
        field.ID = 6;
        oprot.WriteFieldBegin(field);
        oprot.WriteString(IconSprite);
        oprot.WriteFieldEnd();
      }
      field.Name = "stageChangeRatio";
      field.Type = TType.Double;
      field.ID = 7;
      oprot.WriteFieldBegin(field);
      oprot.WriteDouble(StageChangeRatio);
      oprot.WriteFieldEnd();
      if (StageChangeSkin != null && __isset.stageChangeSkin) {
        field.Name = "stageChangeSkin";
        field.Type = TType.String;
        field.ID = 8;
        oprot.WriteFieldBegin(field);
        oprot.WriteString(StageChangeSkin);
        oprot.WriteFieldEnd();
      }
      field.Name = "enemyTargetType";
      field.Type = TType.I32;
      field.ID = 9;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32((int)EnemyTargetType);
      oprot.WriteFieldEnd();
      if (VfxGeneric != null && __isset.vfxGeneric) {
        field.Name = "vfxGeneric";
        field.Type = TType.List;
        field.ID = 10;
        oprot.WriteFieldBegin(field);
        {
          oprot.WriteListBegin(new TList(TType.String, VfxGeneric.Count));
          foreach (string _iter45 in VfxGeneric)
          {
            oprot.WriteString(_iter45);
          }
          oprot.WriteListEnd();
        }
        oprot.WriteFieldEnd();
      }
      field.Name = "skillIds";
      field.Type = TType.List;
      field.ID = 11;
      oprot.WriteFieldBegin(field);
      {
        // A null SkillIds throws NullReferenceException here, partway through the output.
        oprot.WriteListBegin(new TList(TType.String, SkillIds.Count));
        foreach (string _iter46 in SkillIds)
        {
          oprot.WriteString(_iter46);
        }
        oprot.WriteListEnd();
      }
      oprot.WriteFieldEnd();
      // Double and int cannot be null, so the flag alone decides whether these are written.
      if (__isset.dropChance) {
        field.Name = "dropChance";
        field.Type = TType.Double;
        field.ID = 12;
        oprot.WriteFieldBegin(field);
        oprot.WriteDouble(DropChance);
        oprot.WriteFieldEnd();
      }
      if (LootGroupId != null && __isset.lootGroupId) {
        field.Name = "lootGroupId";
        field.Type = TType.String;
        field.ID = 13;
        oprot.WriteFieldBegin(field);
        oprot.WriteString(LootGroupId);
        oprot.WriteFieldEnd();
      }
      if (__isset.numDrops) {
        field.Name = "numDrops";
        field.Type = TType.I32;
        field.ID = 14;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32(NumDrops);
        oprot.WriteFieldEnd();
      }
      // The Stop marker is what ends the loop in Read.
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    /// <summary>
    /// The lists go through Append(object), so List's ToString prints the type name rather than the
    /// elements. Null strings append nothing.
    /// </summary>
    public override string ToString() {
      StringBuilder __sb = new StringBuilder("CharacterSkin(");
      __sb.Append("SkinId: ");
      __sb.Append(SkinId);
      __sb.Append(",CharacterId: ");
      __sb.Append(CharacterId);
      __sb.Append(",PrefabId: ");
      __sb.Append(PrefabId);
      __sb.Append(",Rarity: ");
      __sb.Append(Rarity);
      __sb.Append(",ModelAsset: ");
      __sb.Append(ModelAsset);
      __sb.Append(",IconSprite: ");
      __sb.Append(IconSprite);
      __sb.Append(",StageChangeRatio: ");
      __sb.Append(StageChangeRatio);
      __sb.Append(",StageChangeSkin: ");
      __sb.Append(StageChangeSkin);
      __sb.Append(",EnemyTargetType: ");
      __sb.Append(EnemyTargetType);
      __sb.Append(",VfxGeneric: ");
      __sb.Append(VfxGeneric);
      __sb.Append(",SkillIds: ");
      __sb.Append(SkillIds);
      __sb.Append(",DropChance: ");
      __sb.Append(DropChance);
      __sb.Append(",LootGroupId: ");
      __sb.Append(LootGroupId);
      __sb.Append(",NumDrops: ");
      __sb.Append(NumDrops);
      __sb.Append(")");
      return __sb.ToString();
    }

    [Serializable]
    public struct Isset {
      public bool modelAsset;
      public bool iconSprite;
      public bool stageChangeSkin;
      public bool vfxGeneric;
      public bool dropChance;
      public bool lootGroupId;
      public bool numDrops;
    }
  }
}
