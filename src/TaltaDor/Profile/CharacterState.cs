/*
 * Models a character's profile state as a Thrift struct with three required fields (character,
 * active skin and active skill IDs) and optional fields whose assignment is recorded in the
 * __isset flags. Read decodes fields by numeric ID, skips unknown or mistyped ones, and throws
 * once the struct ends if a required field never arrived. Write always emits the required fields,
 * but emits an optional one only when it is flagged and, for reference types, non-null. The
 * getters Level, LevelProgress, Stamina, Damage, Attack and Speed all go through Stat and
 * TryGetStat, which prefer the Stats dictionary and fall back to plain fields or to
 * Model.Instance. Rarity and FakeMaxStats look up skins, rarities, characters and levels in
 * Model.Instance.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Thrift;
using Thrift.Collections;
using Thrift.Protocol;

using System.Linq;
using TaltaDor.Common;
using TaltaDor.DataModel;

namespace TaltaDor.Profile {
    /// <summary>
    /// Reward nests an instance of this struct as its optional field 5, so these rules also apply
    /// when a character state arrives inside a reward.
    /// </summary>
    [Serializable]
    public class CharacterState : TAbstractBase, TBase {

        /// <summary>
        /// Current character ID.
        /// </summary>
        public string CharacterId { get; set; }

        /// <summary>
        /// Current skin ID.
        /// </summary>
        public string ActiveSkinId { get; set; }

        /// <summary>
        /// Current skills set.
        /// </summary>
        public List<string> ActiveSkillIds { get; set; }

        /// <summary>
        /// Backing field for Skins; it is private, so every assignment passes through the setter
        /// that raises __isset.skins.
        /// </summary>
        private List<string> _skins;

        /// <summary>
        /// Unlocked skins (unordered). <tt>null</tt> means unchanged state.
        /// </summary>
        public List<string> Skins {
            get {
                return _skins;
            }
            // Any assignment raises the flag, null included; Write still leaves out field 4 while
            // the list is null, so the flag alone does not decide what is sent.
            set {
                __isset.skins = true;
                this._skins = value;
            }
        }

        private List<string> _skills;

        /// <summary>
        /// Unlocked skills (unordered). <tt>null</tt> means unchanged state.
        /// </summary>
        public List<string> Skills {
            get {
                return _skills;
            }
            // Same rule as Skins: the flag is raised on any assignment, and field 5 is sent only
            // when the list is also non-null.
            set {
                __isset.skills = true;
                this._skills = value;
            }
        }

        /// <summary>
        /// The backing int defaults to 0, and only __isset.experience records whether it was
        /// assigned; Write sends field 6 whenever that flag is true, even if the value is 0.
        /// </summary>
        private int _experience;

        /// <summary>
        /// Experience actually owned. <tt>null</tt> means unchanged state.
        /// </summary>
        public int Experience {
            get {
                return _experience;
            }
            set {
                __isset.experience = true;
                this._experience = value;
            }
        }

        /// <summary>
        /// MaxLevel also feeds TryGetStat: a value of 0 turns off the at-cap shortcut for
        /// ProgressToNextLevel, and FakeMaxStats replaces any value of 0 or below.
        /// </summary>
        private int _maxLevel;

        /// <summary>
        /// Max level allowed. <tt>null</tt> means unchanged state.
        /// </summary>
        public int MaxLevel {
            get {
                return _maxLevel;
            }
            set {
                __isset.maxLevel = true;
                this._maxLevel = value;
            }
        }

        /// <summary>
        /// Maps a skill ID to its stored count; Read fills it through the indexer, so a key
        /// repeated in the wire data keeps its last count.
        /// </summary>
        private Dictionary<string, int> _skillCount;

        /// <summary>
        /// Stored count of each skill. <tt>null</tt> means unchanged state.
        /// </summary>
        public Dictionary<string, int> SkillCount {
            get {
                return _skillCount;
            }
            set {
                __isset.skillCount = true;
                this._skillCount = value;
            }
        }

        /// <summary>
        /// Stored stat values keyed by DisplayedCharacterStat; TryGetStat checks here first, so an
        /// entry overrides every fallback for the same key.
        /// </summary>
        private Dictionary<DisplayedCharacterStat, double> _stats;

        /// <summary>
        /// Character boosts and stats. <tt>null</tt> means unchanged state.
        /// </summary>
        public Dictionary<DisplayedCharacterStat, double> Stats {
            get {
                return _stats;
            }
            set {
                __isset.stats = true;
                this._stats = value;
            }
        }

        /// <summary>
        /// TryGetStat also returns this value for DisplayedCharacterStat.DuplicateSkins when Stats
        /// has no entry for that key.
        /// </summary>
        private int _duplicateSkins;

        /// <summary>
        /// Number of skins not counted because of duplicity.
        /// </summary>
        public int DuplicateSkins {
            get {
                return _duplicateSkins;
            }
            set {
                __isset.duplicateSkins = true;
                this._duplicateSkins = value;
            }
        }

        /// <summary>
        /// Assignment flags for the optional fields: the property setters raise them and Write
        /// reads them. Because the struct is a public field, a caller can clear a flag to keep a
        /// field out of the next Write without changing its value.
        /// </summary>
        public Isset __isset;
        [Serializable]
        public struct Isset {
            public bool skins;
            public bool skills;
            public bool experience;
            public bool maxLevel;
            public bool skillCount;
            public bool stats;
            public bool duplicateSkins;
        }

        /// <summary>
        /// Leaves every property at its default: strings and collections null, ints 0, and all
        /// __isset flags false.
        /// </summary>
        public CharacterState() {
        }

        /// <summary>
        /// Sets only the three required fields and raises no optional flag, so Write emits just
        /// fields 1 to 3 until optional properties are assigned.
        /// </summary>
        public CharacterState(
            string characterId,
            string activeSkinId,
            List<string> activeSkillIds)
            : this() {
            this.CharacterId = characterId;
            this.ActiveSkinId = activeSkinId;
            this.ActiveSkillIds = activeSkillIds;
        }

        /// <summary>
        /// Creates empty character state with defaults.
        /// </summary>
        /// <returns>CharacterState in its defaults state</returns>
        public static CharacterState Alloc(CharacterId id) {
            // Skins and Skills are set through their setters, so their flags are raised and Write
            // sends both as empty lists. Experience, MaxLevel, SkillCount, Stats and
            // DuplicateSkins stay unset and are omitted.
            return new CharacterState() {
                CharacterId = id.Value,
                ActiveSkinId = string.Empty,
                ActiveSkillIds = new List<string>(),
                Skins = new List<string>(),
                Skills = new List<string>(),
            };
        }

        /// <summary>
        /// MemberwiseClone copies fields shallowly: ints and the Isset struct are duplicated, but
        /// ActiveSkillIds, Skins, Skills and SkillCount remain the same objects as the original's.
        /// Only Stats gets a fresh dictionary, so stat edits on the copy, such as FakeMaxStats,
        /// leave the original's stats alone.
        /// </summary>
        public CharacterState Copy() {
            var result = MemberwiseClone() as CharacterState;
            if (Stats != null) {
                result.Stats = new Dictionary<DisplayedCharacterStat, double>(Stats);
            }
            return result;
        }

        /// <summary>
        /// Returns a stat value (boost included).
        /// Fallbacks to known non-stored or custom values.
        /// </summary>
        public bool TryGetStat(DisplayedCharacterStat key, out float value) {
            double rawValue;
            // Stored stats win over fallbacks: if Stats holds Experience = 120.0 while the
            // Experience property is 80, the result is 120. The double is narrowed to float here.
            if (Stats != null && Stats.TryGetValue(key, out rawValue)) {
                value = (float) rawValue;
                return true;
            }
            // These keys have a fallback outside Stats; every other key, including Level, Stamina,
            // Attack and Speed, is found only in Stats.
            switch (key) {
                case DisplayedCharacterStat.DuplicateSkins:
                    value = DuplicateSkins;
                    return true;
                case DisplayedCharacterStat.Experience:
                    value = Experience;
                    return true;
                case DisplayedCharacterStat.MaxLevel:
                    value = MaxLevel;
                    return true;
                // Rarity is computed from the unlocked skins and returned as the enum's integer
                // value.
                case DisplayedCharacterStat.Rarity:
                    value = (int) Rarity;
                    return true;
                case DisplayedCharacterStat.ProgressToNextLevel:
                    // Reports full progress at the cap: with MaxLevel 30 and a stored Level of 30,
                    // the value is 1. With MaxLevel 0 this check is skipped, and progress always
                    // comes from Model.Instance.LevelProgress applied to the raw experience.
                    if (MaxLevel != 0 && Level >= MaxLevel) {
                        value = 1f;
                    }
                    else {
                        value = Model.Instance.LevelProgress(Experience);
                    }
                    return true;
            }
            // With no stored value and no fallback, the out value is 0, and the caller learns of
            // the miss only from the false result.
            value = 0f;
            return false;
        }

        /// <summary>
        /// Discards the result of TryGetStat, so an absent stat reads as 0 instead of failing.
        /// </summary>
        public float Stat(DisplayedCharacterStat key) {
            float value;
            TryGetStat(key, out value);
            return value;
        }

        /// <summary>
        /// Current character level.
        /// </summary>
        public int Level {
            get {
                // Level has no fallback in TryGetStat, so it is 0 unless Stats holds it; the cast
                // truncates, so a stored 7.9 gives 7.
                return (int) Stat(DisplayedCharacterStat.Level);
            }
        }

        /// <summary>
        /// [0-1]
        /// </summary>
        public float LevelProgress {
            get {
                // Uses the stored stat if present; otherwise TryGetStat applies the cap check or
                // calls Model.Instance.LevelProgress.
                return Stat(DisplayedCharacterStat.ProgressToNextLevel);
            }
        }

        public long Stamina {
            get {
                // The stored double passes through float before the truncating cast to long, so
                // fractions are dropped (12.7 becomes 12) and large values lose precision.
                return (long) Stat(DisplayedCharacterStat.Stamina);
            }
        }

        public long Damage {
            get {
                return (long) Stat(DisplayedCharacterStat.Attack);
            }
        }
        /// <summary>
        /// Gives the same value as Damage; both read the Attack stat.
        /// </summary>
        public long Attack {
            get {
                return Damage;
            }
        }

        public long Speed {
            get {
                return (long) Stat(DisplayedCharacterStat.Speed);
            }
        }

        /// <summary>
        /// Highest rarity of unlocked skin.
        /// </summary>
        public Rarity Rarity {
            get {
                // The result starts at R1 and can only rise, so a null Skins list, a missing
                // model, or skins absent from the model all yield R1.
                var result = Rarity.R1;

                if (Skins == null) {
                    return result;
                }

                var model = Model.Instance;
                if (model == null) {
                    return result;
                }

                // Skin IDs unknown to Model.Instance.Skins are skipped, and the comparison follows
                // the enum's numeric order; skins of R2 and R4 plus an unknown ID give R4.
                foreach (var skinId in Skins) {
                    CharacterSkin skin;
                    if (!model.Skins.TryGetValue(skinId, out skin)) {
                        continue;
                    }
                    if (result < skin.Rarity) {
                        result = skin.Rarity;
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Replaces all stats by max possible.
        /// </summary>
        [Obsolete]
        public void FakeMaxStats() {
            // Creating the dictionary through the setter raises __isset.stats, so Write sends
            // Stats even if a lookup below fails and nothing is added.
            if (Stats == null) {
                Stats = new Dictionary<DisplayedCharacterStat, double>();
            }

            RarityEntry rarity;
            // Each of the three table lookups returns early on a miss and keeps whatever stats
            // were already written.
            if (!Model.Instance.Rarity.TryGetValue(Rarity, out rarity)) {
                return;
            }
            Character character;
            if (!Model.Instance.Characters.TryGetValue(CharacterId, out character)) {
                return;
            }

            // A non-positive cap is replaced by the rarity's cap and mirrored into Stats, because
            // TryGetStat reads a stored MaxLevel entry before the property.
            if (MaxLevel <= 0) {
                MaxLevel = rarity.MaxLevel;
                Stats[DisplayedCharacterStat.MaxLevel] = MaxLevel;
            }

            LevelEntry level;
            // The growth factors come from the level entry for the cap, so the stats written below
            // are those at maximum level.
            if (!Model.Instance.Levels.TryGetValue(MaxLevel, out level)) {
                return;
            }

            // Attack = (base damage + rarity attack bonus) × damage growth; for example, base 10,
            // bonus 5 and growth 2 give 30. The dictionary indexer overwrites any existing entry.
            Stats[DisplayedCharacterStat.Attack] = (character.BaseDamage+rarity.BaseAttackUpdate)*level.PlayerDmgGrowth;
            Stats[DisplayedCharacterStat.Stamina] = (character.BaseStamina+rarity.BaseStaminaUpdate)*level.PlayerStamGrowth;
            // Speed is copied from the character data with no rarity or level scaling.
            Stats[DisplayedCharacterStat.Speed] = character.Speed;
        }

        /// <summary>
        /// Required fields are tracked in locals, not in __isset. Optional fields are assigned
        /// through their setters, so reading one raises its flag and a later Write sends it back.
        /// </summary>
        public void Read (TProtocol iprot) {
            bool isset_characterId = false;
            bool isset_activeSkinId = false;
            bool isset_activeSkillIds = false;
            TField field;
            iprot.ReadStructBegin();
            while (true)
            {
                // Each iteration consumes one field header, and only the Stop marker ends the
                // loop, so Read must start at the beginning of a CharacterState struct.
                field = iprot.ReadFieldBegin();
                if (field.Type == TType.Stop) { 
                    break;
                }
                switch (field.ID)
                {
                    case 1:
                        // A field whose wire type does not match is skipped, not converted; for a
                        // required field this leaves the local flag false, and Read throws at the
                        // end.
                        if (field.Type == TType.String) {
                            CharacterId = iprot.ReadString();
                            isset_characterId = true;
                        } else { 
                            TProtocolUtil.Skip(iprot, field.Type);
                        }
                        break;
                    case 2:
                        if (field.Type == TType.String) {
                            ActiveSkinId = iprot.ReadString();
                            isset_activeSkinId = true;
                        } else { 
                            TProtocolUtil.Skip(iprot, field.Type);
                        }
                        break;
                    case 3:
                        if (field.Type == TType.List) {
                            {
                                // A fresh list replaces any earlier one, so if the field appears
                                // twice only the last occurrence survives.
                                ActiveSkillIds = new List<string>();
                                TList _list2 = iprot.ReadListBegin();
                                for( int _i3 = 0; _i3 < _list2.Count; ++_i3)
                                {
                                    string _elem4 = null;
                                    _elem4 = iprot.ReadString();
                                    ActiveSkillIds.Add(_elem4);
                                }
                                iprot.ReadListEnd();
                            }
                            isset_activeSkillIds = true;
                        } else { 
                            TProtocolUtil.Skip(iprot, field.Type);
                        }
                        break;
                    case 4:
                        if (field.Type == TType.List) {
                            {
                                Skins = new List<string>();
                                TList _list5 = iprot.ReadListBegin();
                                for( int _i6 = 0; _i6 < _list5.Count; ++_i6)
                                {
                                    string _elem7 = null;
                                    _elem7 = iprot.ReadString();
                                    Skins.Add(_elem7);
                                }
                                iprot.ReadListEnd();
                            }
                        } else { 
                            TProtocolUtil.Skip(iprot, field.Type);
                        }
                        break;
                    case 5:
                        if (field.Type == TType.List) {
                            {
                                Skills = new List<string>();
                                TList _list8 = iprot.ReadListBegin();
                                for( int _i9 = 0; _i9 < _list8.Count; ++_i9)
                                {
                                    string _elem10 = null;
                                    _elem10 = iprot.ReadString();
                                    Skills.Add(_elem10);
                                }
                                iprot.ReadListEnd();
                            }
                        } else { 
                            TProtocolUtil.Skip(iprot, field.Type);
                        }
                        break;
                    case 6:
                        if (field.Type == TType.I32) {
                            Experience = iprot.ReadI32();
                        } else { 
                            TProtocolUtil.Skip(iprot, field.Type);
                        }
                        break;
                    case 7:
                        if (field.Type == TType.I32) {
                            MaxLevel = iprot.ReadI32();
                        } else { 
                            TProtocolUtil.Skip(iprot, field.Type);
                        }
                        break;
                    case 8:
                        if (field.Type == TType.Map) {
                            {
                                SkillCount = new Dictionary<string, int>();
                                TMap _map11 = iprot.ReadMapBegin();
                                for( int _i12 = 0; _i12 < _map11.Count; ++_i12)
                                {
                                    string _key13 = null;
                                    int _val14 = 0;
                                    _key13 = iprot.ReadString();
                                    _val14 = iprot.ReadI32();
                                    SkillCount[_key13] = _val14;
                                }
                                iprot.ReadMapEnd();
                            }
                        } else { 
                            TProtocolUtil.Skip(iprot, field.Type);
                        }
                        break;
                    case 9:
                        if (field.Type == TType.Map) {
                            {
                                Stats = new Dictionary<DisplayedCharacterStat, double>();
                                TMap _map15 = iprot.ReadMapBegin();
                                for( int _i16 = 0; _i16 < _map15.Count; ++_i16)
                                {
                                    DisplayedCharacterStat _key17;
                                    double _val18;
                                    // The I32 is cast to the enum without validation, so numbers
                                    // with no named member are still stored as keys.
                                    _key17 = (DisplayedCharacterStat)iprot.ReadI32();
                                    _val18 = iprot.ReadDouble();
                                    Stats[_key17] = _val18;
                                }
                                iprot.ReadMapEnd();
                            }
                        } else { 
                            TProtocolUtil.Skip(iprot, field.Type);
                        }
                        break;
                    case 10:
                        if (field.Type == TType.I32) {
                            DuplicateSkins = iprot.ReadI32();
                        } else { 
                            TProtocolUtil.Skip(iprot, field.Type);
                        }
                        break;
                    // Unknown field IDs are skipped, so fields added by a newer sender are ignored
                    // by this reader.
                    default: 
                        TProtocolUtil.Skip(iprot, field.Type);
                        break;
                }
                iprot.ReadFieldEnd();
            }
            iprot.ReadStructEnd();
            // These checks run only after the whole struct is consumed, so the stream stays
            // aligned, but the object keeps whatever fields were read before the throw.
            if (!isset_characterId)
              throw new TProtocolException(TProtocolException.INVALID_DATA);
            if (!isset_activeSkinId)
              throw new TProtocolException(TProtocolException.INVALID_DATA);
            if (!isset_activeSkillIds)
              throw new TProtocolException(TProtocolException.INVALID_DATA);
        }

        /// <summary>
        /// Required fields 1 to 3 are written unconditionally; ActiveSkillIds must be non-null
        /// because its Count is used for the list header.
        /// </summary>
        public void Write(TProtocol oprot) {
            TStruct struc = new TStruct("CharacterState");
            oprot.WriteStructBegin(struc);
            // One TField instance is reused for every header, with name, type and ID reset before
            // each WriteFieldBegin.
            TField field = new TField();
            field.Name = "characterId";
            field.Type = TType.String;
            field.ID = 1;
            oprot.WriteFieldBegin(field);
            oprot.WriteString(CharacterId);
            oprot.WriteFieldEnd();
            field.Name = "activeSkinId";
            field.Type = TType.String;
            field.ID = 2;
            oprot.WriteFieldBegin(field);
            oprot.WriteString(ActiveSkinId);
            oprot.WriteFieldEnd();
            field.Name = "activeSkillIds";
            field.Type = TType.List;
            field.ID = 3;
            oprot.WriteFieldBegin(field);
            {
                oprot.WriteListBegin(new TList(TType.String, ActiveSkillIds.Count));
                foreach (string _iter19 in ActiveSkillIds)
                {
                    oprot.WriteString(_iter19);
                }
                oprot.WriteListEnd();
            }
            oprot.WriteFieldEnd();
            // An optional collection needs both a non-null value and a raised flag; if either is
            // missing, field 4 is left out entirely.
            if (Skins != null && __isset.skins) {
                field.Name = "skins";
                field.Type = TType.List;
                field.ID = 4;
                oprot.WriteFieldBegin(field);
                {
                    oprot.WriteListBegin(new TList(TType.String, Skins.Count));
                    foreach (string _iter20 in Skins)
                    {
                        oprot.WriteString(_iter20);
                    }
                    oprot.WriteListEnd();
                }
                oprot.WriteFieldEnd();
            }
            if (Skills != null && __isset.skills) {
                field.Name = "skills";
                field.Type = TType.List;
                field.ID = 5;
                oprot.WriteFieldBegin(field);
                {
                    oprot.WriteListBegin(new TList(TType.String, Skills.Count));
                    foreach (string _iter21 in Skills)
                    {
                        oprot.WriteString(_iter21);
                    }
                    oprot.WriteListEnd();
                }
                oprot.WriteFieldEnd();
            }
            // Value fields depend only on the flag, so an assigned 0 is still sent.
            if (__isset.experience) {
                field.Name = "experience";
                field.Type = TType.I32;
                field.ID = 6;
                oprot.WriteFieldBegin(field);
                oprot.WriteI32(Experience);
                oprot.WriteFieldEnd();
            }
            if (__isset.maxLevel) {
                field.Name = "maxLevel";
                field.Type = TType.I32;
                field.ID = 7;
                oprot.WriteFieldBegin(field);
                oprot.WriteI32(MaxLevel);
                oprot.WriteFieldEnd();
            }
            if (SkillCount != null && __isset.skillCount) {
                field.Name = "skillCount";
                field.Type = TType.Map;
                field.ID = 8;
                oprot.WriteFieldBegin(field);
                {
                    oprot.WriteMapBegin(new TMap(TType.String, TType.I32, SkillCount.Count));
                    // Keys go out in the dictionary's enumeration order, each followed by its
                    // count.
                    foreach (string _iter22 in SkillCount.Keys)
                    {
                        oprot.WriteString(_iter22);
                        oprot.WriteI32(SkillCount[_iter22]);
                    }
                    oprot.WriteMapEnd();
                }
                oprot.WriteFieldEnd();
            }
            if (Stats != null && __isset.stats) {
                field.Name = "stats";
                field.Type = TType.Map;
                field.ID = 9;
                oprot.WriteFieldBegin(field);
                {
                    // Keys are written as their integer enum values, matching the I32 cast in
                    // Read.
                    oprot.WriteMapBegin(new TMap(TType.I32, TType.Double, Stats.Count));
                    foreach (DisplayedCharacterStat _iter23 in Stats.Keys)
                    {
                        oprot.WriteI32((int)_iter23);
                        oprot.WriteDouble(Stats[_iter23]);
                    }
                    oprot.WriteMapEnd();
                }
                oprot.WriteFieldEnd();
            }
            if (__isset.duplicateSkins) {
                field.Name = "duplicateSkins";
                field.Type = TType.I32;
                field.ID = 10;
                oprot.WriteFieldBegin(field);
                oprot.WriteI32(DuplicateSkins);
                oprot.WriteFieldEnd();
            }
            // The Stop marker closes the field list; Read depends on it to end its loop.
            oprot.WriteFieldStop();
            oprot.WriteStructEnd();
        }

        /// <summary>
        /// Collections are appended through their own ToString, which for List and Dictionary gives
        /// the type name, not the elements.
        /// </summary>
        public override string ToString() {
            StringBuilder __sb = new StringBuilder("CharacterState(");
            __sb.Append("CharacterId: ");
            __sb.Append(this.CharacterId);
            __sb.Append(",ActiveSkinId: ");
            __sb.Append(this.ActiveSkinId);
            __sb.Append(",ActiveSkillIds: ");
            __sb.Append(this.ActiveSkillIds);
            __sb.Append(",Skins: ");
            __sb.Append(this.Skins);
            __sb.Append(",Skills: ");
            __sb.Append(this.Skills);
            __sb.Append(",Experience: ");
            __sb.Append(this.Experience);
            __sb.Append(",MaxLevel: ");
            __sb.Append(this.MaxLevel);
            __sb.Append(",SkillCount: ");
            __sb.Append(this.SkillCount);
            __sb.Append(",Stats: ");
            __sb.Append(this.Stats);
            __sb.Append(",DuplicateSkins: ");
            __sb.Append(this.DuplicateSkins);
            __sb.Append(")");
            return __sb.ToString();
        }
    }
}
