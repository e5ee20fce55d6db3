/*
 * Holds one skill's record, read from and written to a Thrift protocol, plus values derived from
 * it for display and progression. The derived values all start from feederId, which is SkillId
 * with any trailing "_lv<n>" suffix rewritten to "_lv1". That id is the key for the upgrade table
 * in Model.Instance.SkillUpgrades, for the icon sprite name, and for a static rarity cache filled
 * by scanning Model.Instance.Skins. Read demands 24 fields and throws if any is absent; five
 * further fields are optional, tracked by __isset flags that their setters raise and that Write
 * checks before emitting them.
 */
using System;
using Thrift;
using Thrift.Collections;
using Thrift.Protocol;
using Thrift.Transport;

namespace TaltaDor.DataModel
{
    [Serializable]
	public class Skill : TAbstractBase, TBase
	{
		#region TBase Members
		/// <summary>
		/// Caches the SkillUpgrade found for feederId. It is filled only when a lookup succeeds, so
		/// a failed lookup leaves it null and the next read queries the model again.
		/// </summary>
		private SkillUpgrade _upgradeInfo;
        /// <summary>
        /// Caches the level-one id built by feederId. It is filled on the first read and never
        /// recomputed, so SkillId must hold its final value before feederId, rarity, level or
        /// IconSprite is first read.
        /// </summary>
        private string _feederId;

		public Skill()
		{
		}

		/// <summary>
		/// Sets exactly the 24 fields that Read treats as required. The five optional fields and
		/// their __isset flags keep their defaults, so Write leaves them out until their setters
		/// are called.
		/// </summary>
		public Skill(string skillId, double knockbackDistance, long readyTime, long activationTime, long castDuration, double stepInDistance, double damageMultiplier, EffectType effectType, long effectDuration, double effectRadius, double effectRadius2, double effectOffset, double effectDistance, long cooldownTime, double targetRadius, double targetRadius2, double targetOffset, double targetDistance, string modelAnim, double followthroughDistance, double followthroughSpeed, TargetType targetType, double effectValue, PersistType persistType) : this()
		{
			this.SkillId = skillId;
			this.KnockbackDistance = knockbackDistance;
			this.ReadyTime = readyTime;
			this.ActivationTime = activationTime;
			this.CastDuration = castDuration;
			this.StepInDistance = stepInDistance;
			this.DamageMultiplier = damageMultiplier;
			this.EffectType = effectType;
			this.EffectDuration = effectDuration;
			this.EffectRadius = effectRadius;
			this.EffectRadius2 = effectRadius2;
			this.EffectOffset = effectOffset;
			this.EffectDistance = effectDistance;
			this.CooldownTime = cooldownTime;
			this.TargetRadius = targetRadius;
			this.TargetRadius2 = targetRadius2;
			this.TargetOffset = targetOffset;
			this.TargetDistance = targetDistance;
			this.ModelAnim = modelAnim;
			this.FollowthroughDistance = followthroughDistance;
			this.FollowthroughSpeed = followthroughSpeed;
			this.TargetType = targetType;
			this.EffectValue = effectValue;
			this.PersistType = persistType;
		}

        /// <summary>
        /// Shared by every Skill instance and keyed by feederId, so all levels of one skill share
        /// one entry. Entries are never removed, and the R1 fallback for a skill found in no skin
        /// is stored like a real result, so the lookup is not retried.
        /// </summary>
        private static readonly System.Collections.Generic.Dictionary<string, Rarity> _skillRarity
            = new System.Collections.Generic.Dictionary<string, Rarity>();

        /// <summary>
        /// Builds the key from the full SkillId, not feederId, so each level can carry its own
        /// text; SkillId "slash_lv2" gives "skill_slash_lv2_name", and the description below uses
        /// "skill_slash_lv2_description".
        /// </summary>
        public string name { get { return PerSceneSingleton<TranslateScene>.Instance.Get("skill_" + SkillId + "_name", null); } }
        public string description { get { return PerSceneSingleton<TranslateScene>.Instance.Get("skill_" + SkillId + "_description", null); } }

        /// <summary>
        /// Builds a new sprite reference on every read from ValidCharacterId and feederId.
        /// </summary>
        public UISpriteProxy.SpriteId IconSprite
        {
            get
            {
                // A null or empty character id falls back to "Generic", the same atlas folder that
                // NoSkillIconSprite uses.
                var validCharacter = ValidCharacterId;
                if (string.IsNullOrEmpty(validCharacter))
                {
                    validCharacter = "Generic";
                }

                // The sprite name is the lowercased feederId, so every level of a skill shows one
                // icon. With ValidCharacterId "Knight" and SkillId "Slash_lv3", spriteName is
                // "slash_lv1" and the asset is "Assets/Asset Bundles/Heroes/Knight/Knight skills
                // Atlas.prefab", the character id filling both {0} slots.
                return new UISpriteProxy.SpriteId
                {
                    spriteName = feederId.ToLower(),
                    assetName = (AssetId)string.Format("Assets/Asset Bundles/Heroes/{0}/{0} skills Atlas.prefab", validCharacter),
                };
            }
        }

        /// <summary>
        /// Fixed "no_skill" sprite in the Generic atlas, for slots that hold no skill; it is static
        /// and needs no Skill instance.
        /// </summary>
        public static UISpriteProxy.SpriteId NoSkillIconSprite
        {
            get
            {
                return new UISpriteProxy.SpriteId
                {
                    spriteName = "no_skill",
                    assetName = (AssetId)"Assets/Asset Bundles/Heroes/Generic/Generic skills Atlas.prefab",
                };
            }
        }

        /// <summary>
        /// With no upgrade entry both level and maxLevel are 1, so such a skill never reports that
        /// it can be upgraded.
        /// </summary>
        public bool canUpgrade { get { return level < maxLevel; } }

        /// <summary>
        /// Returns null when Model.Instance is null or has no entry for feederId; level, maxLevel
        /// and costToUpgrade treat null as a one-level skill with no cost.
        /// </summary>
        private SkillUpgrade upgradeInfo
        {
            get
            {
                if (_upgradeInfo != null)
                {
                    return _upgradeInfo;
                }

                var model = Model.Instance;
                if (model == null)
                {
                    return null;
                }

                SkillUpgrade info;
                // Looked up by feederId, not SkillId, so every level of a skill resolves to the
                // same upgrade entry.
                if (!model.SkillUpgrades.TryGetValue(feederId, out info))
                {
                    return null;
                }

                _upgradeInfo = info;
                return info;
            }
        }

        /// <summary>
        /// Maps any level of a skill to its level-one id, which keys the upgrade table, the rarity
        /// cache and the icon name.
        /// </summary>
        public string feederId
        {
            get
            {
                if (_feederId != null)
                {
                    return _feederId;
                }

                var id = this.SkillId;
                // Finds the last underscore; the check below asks that it sits at index 2 or later
                // and is followed by "lv". For "fireball_lv3", i is 8 and id[9], id[10] are 'l'
                // and 'v'. Ids such as "dash_fast" fail the check and are kept as they are.
                var i = id.LastIndexOf('_');
                if (i > 1 && id[i+1] == 'l' && id[i+2] == 'v')
                {
                    // Everything after the last underscore is replaced, so "fireball_lv3" and
                    // "fireball_lv12" both become "fireball_lv1", and "fireball_lv1" maps to
                    // itself.
                    id = id.Substring(0, i) + "_lv1";
                }

                _feederId = id;

                return id;
            }
        }

        /// <summary>
        /// Level is the 1-based position of SkillId in the upgrade entry's SkillProgression list.
        /// </summary>
        public int level
        {
            get
            {
                var info = upgradeInfo;
                if (info == null)
                {
                    return 1;
                }
                var skillId = this.SkillId;
                // Exact match on the full SkillId. With progression ["a_lv1", "a_lv2", "a_lv3"]
                // and SkillId "a_lv2", ix is 1 and the level is 2.
                var ix = info.SkillProgression.FindIndex(it => it == skillId);
                // A skill missing from its own progression list is reported as level 1, the same
                // as a skill with no upgrade entry.
                if (ix < 0)
                {
                    return 1;
                }
                return ix + 1;
            }
        }

        public int maxLevel
        {
            get
            {
                // Equals the length of SkillProgression; a three-entry list gives 3, and no entry
                // gives 1.
                var info = upgradeInfo;
                if (info == null)
                {
                    return 1;
                }
                return info.SkillProgression.Count;
            }
        }

        /// <summary>
        /// Returns the Iso8Cost entry for the current level, or 0 when no upgrade is possible or no
        /// cost is listed.
        /// </summary>
        public int costToUpgrade
        {
            get
            {
                var info = upgradeInfo;
                if (info == null)
                {
                    return 0;
                }

                var myLevel = level;
                // At or above the top level the cost is 0, and this check runs before the list is
                // indexed.
                if (myLevel >= maxLevel)
                {
                    return 0;
                }

                var cost = info.Iso8Cost;
                // A null or empty cost list counts as free.
                if (cost == null || cost.Count == 0)
                {
                    return 0;
                }

                // Indexed by the 1-based level number itself. A level-2 skill in a three-level
                // progression reads cost[2], and cost[0] is never read, because level is at least
                // 1 here.
                return cost[myLevel];
            }
        }

        /// <summary>
        /// Scans all skins for one that lists the skill; callers pass feederId, so the skin lists
        /// must hold level-one ids to match.
        /// </summary>
        private static Rarity LookUpRarity(string skillId)
        {
            foreach (var kv in Model.Instance.Skins)
            {
                var skin = kv.Value;
                // Only skins whose EnemyTargetType is Enemy are searched; all others are passed
                // over even if they list the skill.
                if (skin.EnemyTargetType != EnemyTargetType.Enemy)
                {
                    continue;
                }
                // If several qualifying skins list the skill, the first one met in the Skins
                // enumeration decides the rarity.
                if (skin.SkillIds.Contains(skillId))
                {
                    return skin.Rarity;
                }
            }
            // A skill found in no qualifying skin logs a warning and falls back to R1, and the
            // caller caches that fallback.
            Log.Warning("Skill '{0}' not found, assuming rarity 1", skillId);
            return Rarity.R1;
        }

        /// <summary>
        /// Reads the shared static cache first and scans the skins only on the first request for
        /// each feederId.
        /// </summary>
        public Rarity rarity
        {
            get
            {
                var id = feederId;
                Rarity rarity;
                if (!_skillRarity.TryGetValue(id, out rarity))
                {
                    rarity = LookUpRarity(id);
                    _skillRarity[id] = rarity;
                }
                return rarity;
            }
        }

		public string SkillId { get; set; }

		public double KnockbackDistance { get; set; }

		public long ReadyTime { get; set; }

		public long ActivationTime { get; set; }

		public long CastDuration { get; set; }

		public double StepInDistance { get; set; }

		public double DamageMultiplier { get; set; }

		public EffectType EffectType { get; set; }

		public long EffectDuration { get; set; }

		public double EffectRadius { get; set; }

		public double EffectRadius2 { get; set; }

		public double EffectOffset { get; set; }

		public double EffectDistance { get; set; }

		public long CooldownTime { get; set; }

		public double TargetRadius { get; set; }

		public double TargetRadius2 { get; set; }

		public double TargetOffset { get; set; }

		public double TargetDistance { get; set; }

		public string ModelAnim { get; set; }

		/// <summary>
		/// Backing field of an optional Thrift field; only the setter below marks it as present for
		/// Write.
		/// </summary>
		private string _vfx;
		public string Vfx
		{
			get
			{
				return _vfx;
			}
			set
			{
				// The flag is raised on every assignment, even of null; Write also checks for
				// null, so a null Vfx is not written.
				__isset.vfx = true;
				this._vfx = value;
			}
		}

		public double FollowthroughDistance { get; set; }

		public double FollowthroughSpeed { get; set; }

		public TargetType TargetType { get; set; }

		/// <summary>
		/// Optional field that also chooses the atlas folder used by IconSprite.
		/// </summary>
		private string _validCharacterId;
		public string ValidCharacterId
		{
			get
			{
				return _validCharacterId;
			}
			set
			{
				__isset.validCharacterId = true;
				this._validCharacterId = value;
			}
		}

        /// <summary>
        /// Optional enum field; since it cannot be null, the __isset flag alone decides whether
        /// Write emits it.
        /// </summary>
        private CharacterClass _validClass;
		public CharacterClass ValidClass
		{
			get
			{
				return _validClass;
			}
			set
			{
				__isset.validClass = true;
				this._validClass = value;
			}
		}

		/// <summary>
		/// Optional string field; like Vfx, Write emits it only when the flag is set and the value
		/// is not null.
		/// </summary>
		private string _forceAutoAim;
		public string ForceAutoAim
		{
			get
			{
				return _forceAutoAim;
			}
			set
			{
				__isset.forceAutoAim = true;
				this._forceAutoAim = value;
			}
		}

		public double EffectValue { get; set; }

		public PersistType PersistType { get; set; }

		/// <summary>
		/// Optional int field; the flag, not the value, decides output, so an explicit 0 is still
		/// written once assigned.
		/// </summary>
		private int _displayOrder;
		public int DisplayOrder
		{
			get
			{
				return _displayOrder;
			}
			set
			{
				__isset.displayOrder = true;
				this._displayOrder = value;
			}
		}

		/// <summary>
		/// One flag per optional field, raised by that field's setter and read by Write; the
		/// required fields have no flags here.
		/// </summary>
		[Serializable]
		public struct Isset
		{
			public bool vfx;
			public bool validCharacterId;
			public bool validClass;
			public bool forceAutoAim;
			public bool displayOrder;
		}
		/// <summary>
		/// Public value-type field, so callers can clear a flag directly to drop that field from
		/// the next Write. Read never resets these flags, so flags set earlier stay set.
		/// </summary>
		public Isset __isset;

		/// <summary>
		/// Reads fields in any order until the Stop marker, assigns the ones whose ID and wire type
		/// match, then throws INVALID_DATA if any of the 24 required fields never arrived.
		/// </summary>
		public void Read(TProtocol iprot)
		{
			// Local flags, one per required field and fresh on every call; the optional fields use
			// __isset instead.
			bool isset_skillId = false;
			bool isset_knockbackDistance = false;
			bool isset_readyTime = false;
			bool isset_activationTime = false;
			bool isset_castDuration = false;
			bool isset_stepInDistance = false;
			bool isset_damageMultiplier = false;
			bool isset_effectType = false;
			bool isset_effectDuration = false;
			bool isset_effectRadius = false;
			bool isset_effectRadius2 = false;
			bool isset_effectOffset = false;
			bool isset_effectDistance = false;
			bool isset_cooldownTime = false;
			bool isset_targetRadius = false;
			bool isset_targetRadius2 = false;
			bool isset_targetOffset = false;
			bool isset_targetDistance = false;
			bool isset_modelAnim = false;
			bool isset_followthroughDistance = false;
			bool isset_followthroughSpeed = false;
			bool isset_targetType = false;
			bool isset_effectValue = false;
			bool isset_persistType = false;
			TField field;
			iprot.ReadStructBegin();
			// Runs until the protocol reports a Stop field, which Write emits after the last
			// field.
			while (true)
			{
				field = iprot.ReadFieldBegin();
				if (field.Type == TType.Stop) { 
					break;
				}
				// Each case accepts its field only with the expected wire type; a field with a
				// known ID but another type is skipped and counts as absent.
				switch (field.ID)
				{
					case 1:
						if (field.Type == TType.String) {
							this.SkillId = iprot.ReadString();
							isset_skillId = true;
						} else { 
							TProtocolUtil.Skip(iprot, field.Type);
						}
						break;
					case 2:
						if (field.Type == TType.Double) {
							this.KnockbackDistance = iprot.ReadDouble();
							isset_knockbackDistance = true;
						} else { 
							TProtocolUtil.Skip(iprot, field.Type);
						}
						break;
					case 3:
						if (field.Type == TType.I64) {
							this.ReadyTime = iprot.ReadI64();
							isset_readyTime = true;
						} else { 
							TProtocolUtil.Skip(iprot, field.Type);
						}
						break;
					case 4:
						if (field.Type == TType.I64) {
							this.ActivationTime = iprot.ReadI64();
							isset_activationTime = true;
						} else { 
							TProtocolUtil.Skip(iprot, field.Type);
						}
						break;
					case 5:
						if (field.Type == TType.I64) {
							this.CastDuration = iprot.ReadI64();
							isset_castDuration = true;
						} else { 
							TProtocolUtil.Skip(iprot, field.Type);
						}
						break;
					case 6:
						if (field.Type == TType.Double) {
							this.StepInDistance = iprot.ReadDouble();
							isset_stepInDistance = true;
						} else { 
							TProtocolUtil.Skip(iprot, field.Type);
						}
						break;
					case 7:
						if (field.Type == TType.Double) {
							this.DamageMultiplier = iprot.ReadDouble();
							isset_damageMultiplier = true;
						} else { 
							TProtocolUtil.Skip(iprot, field.Type);
						}
						break;
					case 8:
						if (field.Type == TType.I32) {
							// The I32 is cast to the enum without a range check, so values outside
							// the enum's members are stored as they are; TargetType, ValidClass
							// and PersistType are read the same way.
							this.EffectType = (EffectType)iprot.ReadI32();
							isset_effectType = true;
						} else { 
							TProtocolUtil.Skip(iprot, field.Type);
						}
						break;
					case 9:
						if (field.Type == TType.I64) {
							this.EffectDuration = iprot.ReadI64();
							isset_effectDuration = true;
						} else { 
							TProtocolUtil.Skip(iprot, field.Type);
						}
						break;
					case 10:
						if (field.Type == TType.Double) {
							this.EffectRadius = iprot.ReadDouble();
							isset_effectRadius = true;
						} else { 
							TProtocolUtil.Skip(iprot, field.Type);
						}
						break;
					case 11:
						if (field.Type == TType.Double) {
							this.EffectRadius2 = iprot.ReadDouble();
							isset_effectRadius2 = true;
						} else { 
							TProtocolUtil.Skip(iprot, field.Type);
						}
						break;
					case 12:
						if (field.Type == TType.Double) {
							this.EffectOffset = iprot.ReadDouble();
							isset_effectOffset = true;
						} else { 
							TProtocolUtil.Skip(iprot, field.Type);
						}
						break;
					case 13:
						if (field.Type == TType.Double) {
							this.EffectDistance = iprot.ReadDouble();
							isset_effectDistance = true;
						} else { 
							TProtocolUtil.Skip(iprot, field.Type);
						}
						break;
					case 14:
						if (field.Type == TType.I64) {
							this.CooldownTime = iprot.ReadI64();
							isset_cooldownTime = true;
						} else { 
							TProtocolUtil.Skip(iprot, field.Type);
						}
						break;
					case 15:
						if (field.Type == TType.Double) {
							this.TargetRadius = iprot.ReadDouble();
							isset_targetRadius = true;
						} else { 
							TProtocolUtil.Skip(iprot, field.Type);
						}
						break;
					case 16:
						if (field.Type == TType.Double) {
							this.TargetRadius2 = iprot.ReadDouble();
							isset_targetRadius2 = true;
						} else { 
							TProtocolUtil.Skip(iprot, field.Type);
						}
						break;
					case 17:
						if (field.Type == TType.Double) {
							this.TargetOffset = iprot.ReadDouble();
							isset_targetOffset = true;
						} else { 
							TProtocolUtil.Skip(iprot, field.Type);
						}
						break;
					case 18:
						if (field.Type == TType.Double) {
							this.TargetDistance = iprot.ReadDouble();
							isset_targetDistance = true;
						} else { 
							TProtocolUtil.Skip(iprot, field.Type);
						}
						break;
					case 19:
						if (field.Type == TType.String) {
							this.ModelAnim = iprot.ReadString();
							isset_modelAnim = true;
						} else { 
							TProtocolUtil.Skip(iprot, field.Type);
						}
						break;
					case 20:
						if (field.Type == TType.String) {
							// Optional fields are assigned through their setters, which raise the
							// matching __isset flag; there is no local required-field flag for
							// them.
							this.Vfx = iprot.ReadString();
						} else { 
							TProtocolUtil.Skip(iprot, field.Type);
						}
						break;
					case 21:
						if (field.Type == TType.Double) {
							this.FollowthroughDistance = iprot.ReadDouble();
							isset_followthroughDistance = true;
						} else { 
							TProtocolUtil.Skip(iprot, field.Type);
						}
						break;
					case 22:
						if (field.Type == TType.Double) {
							this.FollowthroughSpeed = iprot.ReadDouble();
							isset_followthroughSpeed = true;
						} else { 
							TProtocolUtil.Skip(iprot, field.Type);
						}
						break;
					case 23:
						if (field.Type == TType.I32) {
							this.TargetType = (TargetType)iprot.ReadI32();
							isset_targetType = true;
						} else { 
							TProtocolUtil.Skip(iprot, field.Type);
						}
						break;
					case 24:
						if (field.Type == TType.String) {
							this.ValidCharacterId = iprot.ReadString();
						} else { 
							TProtocolUtil.Skip(iprot, field.Type);
						}
						break;
					case 25:
						if (field.Type == TType.I32) {
							this.ValidClass = (CharacterClass)iprot.ReadI32();
						} else { 
							TProtocolUtil.Skip(iprot, field.Type);
						}
						break;
					case 26:
						if (field.Type == TType.String) {
							this.ForceAutoAim = iprot.ReadString();
						} else { 
							TProtocolUtil.Skip(iprot, field.Type);
						}
						break;
					case 27:
						if (field.Type == TType.Double) {
							this.EffectValue = iprot.ReadDouble();
							isset_effectValue = true;
						} else { 
							TProtocolUtil.Skip(iprot, field.Type);
						}
						break;
					case 28:
						if (field.Type == TType.I32) {
							this.PersistType = (PersistType)iprot.ReadI32();
							isset_persistType = true;
						} else { 
							TProtocolUtil.Skip(iprot, field.Type);
						}
						break;
					case 29:
						if (field.Type == TType.I32) {
							this.DisplayOrder = iprot.ReadI32();
						} else { 
							TProtocolUtil.Skip(iprot, field.Type);
						}
						break;
					// Unknown field IDs are skipped, so data carrying extra fields still reads.
					default: 
						TProtocolUtil.Skip(iprot, field.Type);
						break;
				}
				// Called after every field, including skipped ones, to keep the protocol's framing
				// in step.
				iprot.ReadFieldEnd();
			}
			iprot.ReadStructEnd();
			// Runs only after the whole struct is consumed; the first missing required field
			// throws, and fields already assigned by the loop stay on the object.
			if (!isset_skillId)
				throw new TProtocolException(TProtocolException.INVALID_DATA);
			if (!isset_knockbackDistance)
				throw new TProtocolException(TProtocolException.INVALID_DATA);
			if (!isset_readyTime)
				throw new TProtocolException(TProtocolException.INVALID_DATA);
			if (!isset_activationTime)
				throw new TProtocolException(TProtocolException.INVALID_DATA);
			if (!isset_castDuration)
				throw new TProtocolException(TProtocolException.INVALID_DATA);
			if (!isset_stepInDistance)
				throw new TProtocolException(TProtocolException.INVALID_DATA);
			if (!isset_damageMultiplier)
				throw new TProtocolException(TProtocolException.INVALID_DATA);
			if (!isset_effectType)
				throw new TProtocolException(TProtocolException.INVALID_DATA);
			if (!isset_effectDuration)
				throw new TProtocolException(TProtocolException.INVALID_DATA);
			if (!isset_effectRadius)
				throw new TProtocolException(TProtocolException.INVALID_DATA);
			if (!isset_effectRadius2)
				throw new TProtocolException(TProtocolException.INVALID_DATA);
			if (!isset_effectOffset)
				throw new TProtocolException(TProtocolException.INVALID_DATA);
			if (!isset_effectDistance)
				throw new TProtocolException(TProtocolException.INVALID_DATA);
			if (!isset_cooldownTime)
				throw new TProtocolException(TProtocolException.INVALID_DATA);
			if (!isset_targetRadius)
				throw new TProtocolException(TProtocolException.INVALID_DATA);
			if (!isset_targetRadius2)
				throw new TProtocolException(TProtocolException.INVALID_DATA);
			if (!isset_targetOffset)
				throw new TProtocolException(TProtocolException.INVALID_DATA);
			if (!isset_targetDistance)
				throw new TProtocolException(TProtocolException.INVALID_DATA);
			if (!isset_modelAnim)
				throw new TProtocolException(TProtocolException.INVALID_DATA);
			if (!isset_followthroughDistance)
				throw new TProtocolException(TProtocolException.INVALID_DATA);
			if (!isset_followthroughSpeed)
				throw new TProtocolException(TProtocolException.INVALID_DATA);
			if (!isset_targetType)
				throw new TProtocolException(TProtocolException.INVALID_DATA);
			if (!isset_effectValue)
				throw new TProtocolException(TProtocolException.INVALID_DATA);
			if (!isset_persistType)
				throw new TProtocolException(TProtocolException.INVALID_DATA);
		}

		/// <summary>
		/// Writes the fields in ascending ID order; the 24 required fields are always written, and
		/// the five optional ones only when their conditions below hold.
		/// </summary>
		public void Write(TProtocol oprot) {
			TStruct struc = new TStruct("Skill");
			oprot.WriteStructBegin(struc);
			// One TField is reused; its Name, Type and ID are overwritten before each
			// WriteFieldBegin.
			TField field = new TField();
			field.Name = "skillId";
			field.Type = TType.String;
			field.ID = 1;
			oprot.WriteFieldBegin(field);
			oprot.WriteString(this.SkillId);
			oprot.WriteFieldEnd();
			field.Name = "knockbackDistance";
			field.Type = TType.Double;
			field.ID = 2;
			oprot.WriteFieldBegin(field);
			oprot.WriteDouble(this.KnockbackDistance);
			oprot.WriteFieldEnd();
			field.Name = "readyTime";
			field.Type = TType.I64;
			field.ID = 3;
			oprot.WriteFieldBegin(field);
			oprot.WriteI64(this.ReadyTime);
			oprot.WriteFieldEnd();
			field.Name = "activationTime";
			field.Type = TType.I64;
			field.ID = 4;
			oprot.WriteFieldBegin(field);
			oprot.WriteI64(this.ActivationTime);
			oprot.WriteFieldEnd();
			field.Name = "castDuration";
			field.Type = TType.I64;
			field.ID = 5;
			oprot.WriteFieldBegin(field);
			oprot.WriteI64(this.CastDuration);
			oprot.WriteFieldEnd();
			field.Name = "stepInDistance";
			field.Type = TType.Double;
			field.ID = 6;
			oprot.WriteFieldBegin(field);
			oprot.WriteDouble(this.StepInDistance);
			oprot.WriteFieldEnd();
			field.Name = "damageMultiplier";
			field.Type = TType.Double;
			field.ID = 7;
			oprot.WriteFieldBegin(field);
			oprot.WriteDouble(this.DamageMultiplier);
			oprot.WriteFieldEnd();
			field.Name = "effectType";
			field.Type = TType.I32;
			field.ID = 8;
			oprot.WriteFieldBegin(field);
			oprot.WriteI32((int)this.EffectType);
			oprot.WriteFieldEnd();
			field.Name = "effectDuration";
			field.Type = TType.I64;
			field.ID = 9;
			oprot.WriteFieldBegin(field);
			oprot.WriteI64(this.EffectDuration);
			oprot.WriteFieldEnd();
			field.Name = "effectRadius";
			field.Type = TType.Double;
			field.ID = 10;
			oprot.WriteFieldBegin(field);
			oprot.WriteDouble(this.EffectRadius);
			oprot.WriteFieldEnd();
			field.Name = "effectRadius2";
			field.Type = TType.Double;
			field.ID = 11;
			oprot.WriteFieldBegin(field);
			oprot.WriteDouble(this.EffectRadius2);
			oprot.WriteFieldEnd();
			field.Name = "effectOffset";
			field.Type = TType.Double;
			field.ID = 12;
			oprot.WriteFieldBegin(field);
			oprot.WriteDouble(this.EffectOffset);
			oprot.WriteFieldEnd();
			field.Name = "effectDistance";
			field.Type = TType.Double;
			field.ID = 13;
			oprot.WriteFieldBegin(field);
			oprot.WriteDouble(this.EffectDistance);
			oprot.WriteFieldEnd();
			field.Name = "cooldownTime";
			field.Type = TType.I64;
			field.ID = 14;
			oprot.WriteFieldBegin(field);
			oprot.WriteI64(this.CooldownTime);
			oprot.WriteFieldEnd();
			field.Name = "targetRadius";
			field.Type = TType.Double;
			field.ID = 15;
			oprot.WriteFieldBegin(field);
			oprot.WriteDouble(this.TargetRadius);
			oprot.WriteFieldEnd();
			field.Name = "targetRadius2";
			field.Type = TType.Double;
			field.ID = 16;
			oprot.WriteFieldBegin(field);
			oprot.WriteDouble(this.TargetRadius2);
			oprot.WriteFieldEnd();
			field.Name = "targetOffset";
			field.Type = TType.Double;
			field.ID = 17;
			oprot.WriteFieldBegin(field);
			oprot.WriteDouble(this.TargetOffset);
			oprot.WriteFieldEnd();
			field.Name = "targetDistance";
			field.Type = TType.Double;
			field.ID = 18;
			oprot.WriteFieldBegin(field);
			oprot.WriteDouble(this.TargetDistance);
			oprot.WriteFieldEnd();
			field.Name = "modelAnim";
			field.Type = TType.String;
			field.ID = 19;
			oprot.WriteFieldBegin(field);
			oprot.WriteString(this.ModelAnim);
			oprot.WriteFieldEnd();
			// Vfx is written only when it is non-null and its flag is set, so a Skill built with
			// the constructor omits it.
			if (Vfx != null && __isset.vfx) {
				field.Name = "vfx";
				field.Type = TType.String;
				field.ID = 20;
				oprot.WriteFieldBegin(field);
				oprot.WriteString(Vfx);
				oprot.WriteFieldEnd();
			}
			field.Name = "followthroughDistance";
			field.Type = TType.Double;
			field.ID = 21;
			oprot.WriteFieldBegin(field);
			oprot.WriteDouble(this.FollowthroughDistance);
			oprot.WriteFieldEnd();
			field.Name = "followthroughSpeed";
			field.Type = TType.Double;
			field.ID = 22;
			oprot.WriteFieldBegin(field);
			oprot.WriteDouble(this.FollowthroughSpeed);
			oprot.WriteFieldEnd();
			field.Name = "targetType";
			field.Type = TType.I32;
			field.ID = 23;
			oprot.WriteFieldBegin(field);
			oprot.WriteI32((int)this.TargetType);
			oprot.WriteFieldEnd();
			if (ValidCharacterId != null && __isset.validCharacterId) {
				field.Name = "validCharacterId";
				field.Type = TType.String;
				field.ID = 24;
				oprot.WriteFieldBegin(field);
				oprot.WriteString(ValidCharacterId);
				oprot.WriteFieldEnd();
			}
			// No null check here, since ValidClass is an enum; a class set to its default value is
			// still written once the flag is up.
			if (__isset.validClass) {
				field.Name = "validClass";
				field.Type = TType.I32;
				field.ID = 25;
				oprot.WriteFieldBegin(field);
				oprot.WriteI32((int)ValidClass);
				oprot.WriteFieldEnd();
			}
			if (ForceAutoAim != null && __isset.forceAutoAim) {
				field.Name = "forceAutoAim";
				field.Type = TType.String;
				field.ID = 26;
				oprot.WriteFieldBegin(field);
				oprot.WriteString(ForceAutoAim);
				oprot.WriteFieldEnd();
			}
			field.Name = "effectValue";
			field.Type = TType.Double;
			field.ID = 27;
			oprot.WriteFieldBegin(field);
			oprot.WriteDouble(this.EffectValue);
			oprot.WriteFieldEnd();
			field.Name = "persistType";
			field.Type = TType.I32;
			field.ID = 28;
			oprot.WriteFieldBegin(field);
			oprot.WriteI32((int)this.PersistType);
			oprot.WriteFieldEnd();
			// DisplayOrder follows the same rule: the flag alone decides, and an explicit 0 is
			// written.
			if (__isset.displayOrder) {
				field.Name = "displayOrder";
				field.Type = TType.I32;
				field.ID = 29;
				oprot.WriteFieldBegin(field);
				oprot.WriteI32(DisplayOrder);
				oprot.WriteFieldEnd();
			}
			// The Stop marker is what ends Read's loop on the receiving side.
			oprot.WriteFieldStop();
			oprot.WriteStructEnd();
		}

		/// <summary>
		/// Prints all 29 fields, including optional ones whose flags are down; null strings add
		/// nothing after their label, and enums print by their names.
		/// </summary>
		public override string ToString() {
			System.Text.StringBuilder __sb = new System.Text.StringBuilder("Skill(");
			__sb.Append("SkillId: ");
			__sb.Append(this.SkillId);
			__sb.Append(",KnockbackDistance: ");
			__sb.Append(this.KnockbackDistance);
			__sb.Append(",ReadyTime: ");
			__sb.Append(this.ReadyTime);
			__sb.Append(",ActivationTime: ");
			__sb.Append(this.ActivationTime);
			__sb.Append(",CastDuration: ");
			__sb.Append(this.CastDuration);
			__sb.Append(",StepInDistance: ");
			__sb.Append(this.StepInDistance);
			__sb.Append(",DamageMultiplier: ");
			__sb.Append(this.DamageMultiplier);
			__sb.Append(",EffectType: ");
			__sb.Append(this.EffectType);
			__sb.Append(",EffectDuration: ");
			__sb.Append(this.EffectDuration);
			__sb.Append(",EffectRadius: ");
			__sb.Append(this.EffectRadius);
			__sb.Append(",EffectRadius2: ");
			__sb.Append(this.EffectRadius2);
			__sb.Append(",EffectOffset: ");
			__sb.Append(this.EffectOffset);
			__sb.Append(",EffectDistance: ");
			__sb.Append(this.EffectDistance);
			__sb.Append(",CooldownTime: ");
			__sb.Append(this.CooldownTime);
			__sb.Append(",TargetRadius: ");
			__sb.Append(this.TargetRadius);
			__sb.Append(",TargetRadius2: ");
			__sb.Append(this.TargetRadius2);
			__sb.Append(",TargetOffset: ");
			__sb.Append(this.TargetOffset);
			__sb.Append(",TargetDistance: ");
			__sb.Append(this.TargetDistance);
			__sb.Append(",ModelAnim: ");
			__sb.Append(this.ModelAnim);
			__sb.Append(",Vfx: ");
			__sb.Append(this.Vfx);
			__sb.Append(",FollowthroughDistance: ");
			__sb.Append(this.FollowthroughDistance);
			__sb.Append(",FollowthroughSpeed: ");
			__sb.Append(this.FollowthroughSpeed);
			__sb.Append(",TargetType: ");
			__sb.Append(this.TargetType);
			__sb.Append(",ValidCharacterId: ");
			__sb.Append(this.ValidCharacterId);
			__sb.Append(",ValidClass: ");
			__sb.Append(this.ValidClass);
			__sb.Append(",ForceAutoAim: ");
			__sb.Append(this.ForceAutoAim);
			__sb.Append(",EffectValue: ");
			__sb.Append(this.EffectValue);
			__sb.Append(",PersistType: ");
			__sb.Append(this.PersistType);
			__sb.Append(",DisplayOrder: ");
			__sb.Append(this.DisplayOrder);
			__sb.Append(")");
			return __sb.ToString();
		}

		#endregion

	}
}
