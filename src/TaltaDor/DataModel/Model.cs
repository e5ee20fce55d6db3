/*
 * Holds every table of the game's data model, reads and writes it as one Thrift struct of 41
 * required fields, and answers lookups over it. Read fills the public collections and throws if
 * any field is missing. Decorate must run next to build the keyed and grouped lookups and to
 * publish the model through the static Instance. The settings getters read the three settings maps
 * by Setting member name, the action-taken pair compares a setting with a mark kept in Unity
 * PlayerPrefs, and the level helpers walk the Levels lookup. Write emits only the raw collections,
 * never the derived lookups.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Thrift;
using Thrift.Protocol;
using System.Linq;

namespace TaltaDor.DataModel {
  /// <summary>
  /// The master data model, downloaded as compact-protocol bytes. Tables keyed by their own id
  /// come as maps; grouped and derived tables come as lists, which Decorate turns into lookups.
  /// </summary>
  [Serializable]
  public class Model : TAbstractBase, TBase {

    /// <summary>
    /// Field 1, required like the other forty. Apart from Read, Write and ToString, nothing in this
    /// class reads it.
    /// </summary>
    public int Version { get; set; }

    /// <summary>
    /// Map-typed fields such as this one arrive keyed by id and are used as read. Decorate builds
    /// nothing from them, so they are usable straight after Read.
    /// </summary>
    public Dictionary<string, Character> Characters { get; set; }

    public Dictionary<string, CharacterSkin> Skins { get; set; }

    public Dictionary<string, Skill> Skills { get; set; }

    /// <summary>
    /// Field 5. Decorate turns it into SkillUpgrades keyed by each row's FeederSkillId. When two
    /// rows share that id, the later row wins and the earlier one can only be reached through this
    /// list.
    /// </summary>
    public List<SkillUpgrade> SkillUpgradeList { get; set; }

    public Dictionary<string, Mission> Missions { get; set; }

    /// <summary>
    /// Kept only as a list. No lookup is built from it, and GetMissionUnlockFor scans it in order,
    /// so that method works after Read without Decorate.
    /// </summary>
    public List<MissionUnlock> MissionUnlocks { get; set; }

    /// <summary>
    /// Grouped by MissionUnlockId into MissionUnlockRewards, each group keeping this list's order.
    /// </summary>
    public List<MissionUnlockReward> MissionUnlockRewardList { get; set; }

    /// <summary>
    /// Grouped by WaveGroupId into MissionWaves. MissionVolumeList and MissionTriggerList are
    /// grouped on their own WaveGroupId, so one id reaches a group's waves, volumes and triggers
    /// through three lookups.
    /// </summary>
    public List<MissionWave> MissionWaveList { get; set; }

    public List<MissionTrigger> MissionTriggerList { get; set; }

    public Dictionary<string, MissionMap> Maps { get; set; }

    public Dictionary<string, MissionRewardBracket> MissionRewardBrackets { get; set; }

    public Dictionary<string, Planet> Planets { get; set; }

    public Dictionary<string, Season> Seasons { get; set; }

    public Dictionary<string, Tier> Tiers { get; set; }

    /// <summary>
    /// Decorate keys this list by Level into Levels. LevelForXp and LevelProgress read only that
    /// lookup, so edits here show up there only after Decorate runs again.
    /// </summary>
    public List<LevelEntry> LevelList { get; set; }

    /// <summary>
    /// Keyed by each entry's Rarity into the Rarity lookup, with a later duplicate replacing an
    /// earlier one.
    /// </summary>
    public List<RarityEntry> RarityList { get; set; }

    public Dictionary<string, Currency> Currencies { get; set; }

    public Dictionary<string, CurrencyItem> CurrencyItems { get; set; }

    public Dictionary<string, CharacterXpItem> CharacterXpItems { get; set; }

    public Dictionary<string, StoreItem> StoreItems { get; set; }

    public Dictionary<string, Gacha> Gacha { get; set; }

    public Dictionary<string, GachaOffer> GachaOffers { get; set; }

    public Dictionary<string, GachaGuarantee> GachaGuarantee { get; set; }

    public Dictionary<string, GachaBucket> GachaBuckets { get; set; }

    public Dictionary<string, DailyLoginBonus> DailyLoginBonuses { get; set; }

    /// <summary>
    /// Grouped by SeasonId into EventRewards. EventLeaderboardRewardList is grouped the same way
    /// into EventLeaderboardRewards.
    /// </summary>
    public List<EventReward> EventRewardList { get; set; }

    public List<EventLeaderboardReward> EventLeaderboardRewardList { get; set; }

    /// <summary>
    /// Grouped by each definition's GroupId into Achievements.
    /// </summary>
    public List<AchievementDefinition> AchievementList { get; set; }

    public Dictionary<string, MessageTransportRule> MessageTransportRules { get; set; }

    /// <summary>
    /// Grouped by SourceAffinity into AffinityRelationships.
    /// </summary>
    public List<AffinityRelationship> AffinityRelationshipList { get; set; }

    public Dictionary<string, Interactive> Interactives { get; set; }

    public Dictionary<string, Destructible> Destructibles { get; set; }

    /// <summary>
    /// Grouped by LootGroupId into LootGroups.
    /// </summary>
    public List<Loot> LootList { get; set; }

    /// <summary>
    /// Read directly by RandomBlurbImage, so that property works after Read alone. Decorate also
    /// indexes this list by Index into BlurbImages.
    /// </summary>
    public List<BlurbImageAsset> BlurbImageList { get; set; }

    public Dictionary<string, CharacterDefault> CharacterDefaults { get; set; }

    public Dictionary<string, SuitAdvertisingStats> SuitAdvertisingStats { get; set; }

    /// <summary>
    /// Keys are Setting member names as ToString spells them. GetIntSetting and GetFloatSetting
    /// convert the stored double on the way out, and CheckActionTaken reads its versions from here
    /// too.
    /// </summary>
    public Dictionary<string, double> NumericalSettings { get; set; }

    /// <summary>
    /// Read through GetStringSetting with the same member-name keys.
    /// </summary>
    public Dictionary<string, string> StringSettings { get; set; }

    /// <summary>
    /// Each value is a list of strings. GetStringArraySetting hands out a copy of the list for the
    /// named key.
    /// </summary>
    public Dictionary<string, List<string>> ArraySettings { get; set; }

    /// <summary>
    /// Field 41, the last one on the wire. Decorate groups it by WaveGroupId into MissionVolumes.
    /// </summary>
    public List<MissionVolume> MissionVolumeList { get; set; }

    /// <summary>
    /// The model that Decorate made current; null until a model has been decorated.
    /// </summary>
    public static Model Instance { get; private set; }

    /// <summary>
    /// Names of the entries of NumericalSettings, StringSettings and ArraySettings, and of the
    /// actions that CheckActionTaken tracks; zero stands for none.
    /// </summary>
    public enum Setting {
      /// <summary>
      /// The getters and the PlayerPrefs key below use a member's name through ToString, never its
      /// number. Renaming a member therefore changes which setting it reads and which stored mark
      /// it uses, while renumbering changes neither. Members after this one count up from 1 in
      /// declaration order.
      /// </summary>
      assetsVersion = 1,
      sceneSearchPaths,
      updateLinkAndroid,
      updateLinkApple,
      defaultPlanets,
      eventSuitBoost,
      eulaVersion,
      gamerTagMinLength,
      gamerTagMaxLength,
      homeAdvertisements,
      introMovieVersion,
      knockbackAnimThreshhold,
      numBlurbs,
      polledStatsDelay,
      rateUsLinkAndroid,
      rateUsLinkiOS,
      rateUsTriggerCount,
      warmupDelay,
    }

    // Lookups built by Decorate from the lists above.
    public Dictionary<string, SkillUpgrade> SkillUpgrades { get; private set; }
    /// <summary>
    /// Keyed by MissionUnlockId. Like every lookup here, it is null until Decorate runs. An id with
    /// no rows is absent rather than mapped to an empty list, so TryGetValue avoids a
    /// KeyNotFoundException.
    /// </summary>
    public Dictionary<string, List<MissionUnlockReward>> MissionUnlockRewards { get; private set; }
    /// <summary>
    /// Keyed by WaveGroupId, with each group's waves in the order MissionWaveList gave them.
    /// </summary>
    public Dictionary<string, List<MissionWave>> MissionWaves { get; private set; }
    /// <summary>
    /// Keyed by WaveGroupId from MissionVolumeList, with list order kept inside each group.
    /// </summary>
    public Dictionary<string, List<MissionVolume>> MissionVolumes { get; private set; }
    /// <summary>
    /// Keyed by WaveGroupId from MissionTriggerList. Every row read carries field 1, its
    /// WaveGroupId.
    /// </summary>
    public Dictionary<string, List<MissionTrigger>> MissionTriggers { get; private set; }
    /// <summary>
    /// One entry per Level number. LevelProgress finds a level's start by looking up Level - 1
    /// here, so a gap in the numbering makes that start fall back to 0.
    /// </summary>
    public Dictionary<int, LevelEntry> Levels { get; private set; }
    /// <summary>
    /// Named like its key type. The compiler takes Rarity as the type where a type is expected, as
    /// in this declaration and in new Dictionary&lt;Rarity, RarityEntry&gt;, and as this property
    /// elsewhere.
    /// </summary>
    public Dictionary<Rarity, RarityEntry> Rarity { get; private set; }
    /// <summary>
    /// Keyed by SeasonId, with each season's rewards in EventRewardList order.
    /// </summary>
    public Dictionary<string, List<EventReward>> EventRewards { get; private set; }
    /// <summary>
    /// Keyed by SeasonId from EventLeaderboardRewardList.
    /// </summary>
    public Dictionary<string, List<EventLeaderboardReward>> EventLeaderboardRewards { get; private set; }
    /// <summary>
    /// Keyed by GroupId, with each group of achievement definitions in AchievementList order.
    /// </summary>
    public Dictionary<string, List<AchievementDefinition>> Achievements { get; private set; }
    /// <summary>
    /// Keyed by each relationship's SourceAffinity, a CharacterClass, so all relationships from one
    /// class share a list.
    /// </summary>
    public Dictionary<CharacterClass, List<AffinityRelationship>> AffinityRelationships { get; private set; }
    /// <summary>
    /// Keyed by LootGroupId. Each list keeps the rows' order from LootList.
    /// </summary>
    public Dictionary<string, List<Loot>> LootGroups { get; private set; }
    /// <summary>
    /// Keyed by each image's Index. A repeated Index keeps the last image here, though
    /// RandomBlurbImage can still pick the others from the list.
    /// </summary>
    public Dictionary<int, BlurbImageAsset> BlurbImages { get; private set; }

    /// <summary>
    /// Builds the lookups from the lists as read, rows of one group in list order, and makes this
    /// model the current one.
    /// </summary>
    public void Decorate() {
      // Every lookup is replaced by a new one on each call, so Decorate can run again after the
      // lists change. Edits made to the lists after a call stay invisible to the lookups until the
      // next call.
      SkillUpgrades = new Dictionary<string, SkillUpgrade>();
      // After a successful Read every list is non-null, since all are required. On a model that
      // was never read, the foreach throws on this null list and Instance is left unchanged.
      foreach (var it in SkillUpgradeList) {
        // Uses indexer assignment rather than Add, so a repeated FeederSkillId overwrites instead
        // of throwing.
        SkillUpgrades[it.FeederSkillId] = it;
      }
      // GroupBy keeps list order inside each group. Rows A, B, C with unlock ids u1, u2, u1 give
      // u1 mapped to [A, C] and u2 to [B].
      MissionUnlockRewards = GroupBy(MissionUnlockRewardList, it => it.MissionUnlockId);
      MissionWaves = GroupBy(MissionWaveList, it => it.WaveGroupId);
      MissionVolumes = GroupBy(MissionVolumeList, it => it.WaveGroupId);
      // The three wave-group lookups are built from three separate lists, so a WaveGroupId can
      // appear in one of them and be absent from the others.
      MissionTriggers = GroupBy(MissionTriggerList, it => it.WaveGroupId);
      Levels = new Dictionary<int, LevelEntry>();
      foreach (var it in LevelList) {
        // As with skill upgrades, a repeated Level keeps the last row.
        Levels[it.Level] = it;
      }
      Rarity = new Dictionary<Rarity, RarityEntry>();
      foreach (var it in RarityList) {
        // Here Rarity on the left is this property, and it.Rarity is the entry's key value.
        Rarity[it.Rarity] = it;
      }
      EventRewards = GroupBy(EventRewardList, it => it.SeasonId);
      EventLeaderboardRewards = GroupBy(EventLeaderboardRewardList, it => it.SeasonId);
      // Achievements are grouped by GroupId, so one key yields every definition in that group.
      Achievements = GroupBy(AchievementList, it => it.GroupId);
      // The only grouping whose key is not a string: SourceAffinity is a CharacterClass.
      AffinityRelationships = GroupBy(AffinityRelationshipList, it => it.SourceAffinity);
      LootGroups = GroupBy(LootList, it => it.LootGroupId);
      BlurbImages = new Dictionary<int, BlurbImageAsset>();
      foreach (var it in BlurbImageList) {
        // Images are keyed by their Index field, not by their position in BlurbImageList.
        BlurbImages[it.Index] = it;
      }
      // Set last, so Instance never refers to a model whose lookups are half built. If any step
      // above throws, Instance keeps the model it held before.
      Instance = this;
    }

    /// <summary>
    /// Groups rows into lists by a key. It creates a list the first time a key appears and appends
    /// to it afterwards, so each list holds its rows in input order. An empty rows list gives an
    /// empty dictionary. A null key of reference type throws, as Dictionary does for null keys.
    /// </summary>
    private static Dictionary<K, List<T>> GroupBy<K, T>(List<T> rows, Func<T, K> key) {
      var result = new Dictionary<K, List<T>>();
      foreach (var row in rows) {
        List<T> group;
        // key(row) runs here and again when a new group is stored, so the selector has to return
        // the same key for the same row both times.
        if (!result.TryGetValue(key(row), out group)) {
          group = new List<T>();
          result[key(row)] = group;
        }
        // The stored list is the same object appended to here, so later rows for the key need no
        // second store.
        group.Add(row);
      }
      return result;
    }

    /// <summary>
    /// Truncates toward zero: a stored 2.9 gives 2 and -1.5 gives -1. A key absent from
    /// NumericalSettings gives defaultValue. NumericalSettings itself must be non-null, which holds
    /// after a successful Read.
    /// </summary>
    public int GetIntSetting(Setting setting, int defaultValue = 0) {
      double value;
      return NumericalSettings.TryGetValue(setting.ToString(), out value) ? (int)value : defaultValue;
    }

    /// <summary>
    /// Narrows the stored double to float, so a value like 0.1 comes back as the nearest float
    /// rather than exactly 0.1. defaultValue is returned only for a missing key.
    /// </summary>
    public float GetFloatSetting(Setting setting, float defaultValue = 0f) {
      double value;
      return NumericalSettings.TryGetValue(setting.ToString(), out value) ? (float)value : defaultValue;
    }

    public string GetStringSetting(Setting setting, string defaultValue = null) {
      string value;
      // A present key returns its stored value as is. Only an absent key falls back to
      // defaultValue, which is null when the caller gives none.
      return StringSettings.TryGetValue(setting.ToString(), out value) ? value : defaultValue;
    }

    /// <summary>
    /// An empty array when the setting is missing.
    /// </summary>
    public string[] GetStringArraySetting(Setting setting) {
      List<string> value;
      // ToArray copies, so callers may change the returned array without touching ArraySettings. A
      // miss makes a fresh empty array each time.
      return ArraySettings.TryGetValue(setting.ToString(), out value) ? value.ToArray() : new string[0];
    }

    /// <summary>
    /// True while the action named by the setting is still to be taken: the version this device
    /// last marked is below the version the setting holds.
    /// </summary>
    public bool CheckActionTaken(Setting setting) {
      // Compares the mark stored under ActionTakenKey, 0 if none, with the setting. Example:
      // eulaVersion at 3 with a stored mark of 2 gives true, and a mark of 3 gives false. A
      // missing setting reads as 0, so 0 < 0 is false and nothing is pending.
      return UnityEngine.PlayerPrefs.GetInt(ActionTakenKey(setting), 0) < GetIntSetting(setting, 0);
    }

    public void MarkActionTaken(Setting setting) {
      // Stores the setting's current value as the mark, so CheckActionTaken stays false until a
      // later model raises the setting above it. A missing setting stores 0.
      UnityEngine.PlayerPrefs.SetInt(ActionTakenKey(setting), GetIntSetting(setting, 0));
      // Flushes PlayerPrefs to disk now rather than leaving the write to Unity's save on quit.
      UnityEngine.PlayerPrefs.Save();
    }

    private static string ActionTakenKey(Setting setting) {
      // Concatenating the enum appends its member name, e.g. actionTaken_eulaVersion. The key
      // therefore follows any rename of a Setting member, and a renamed member starts with no
      // mark.
      return "actionTaken_" + setting;
    }

    /// <summary>
    /// The level whose XP range holds xp: the lowest level whose XpMax is above it, or the top
    /// level when xp is past every range.
    /// </summary>
    public int LevelForXp(int xp) {
      // LevelEntryForXp returns null only when Levels is empty, and that case maps to level 1.
      LevelEntry entry = LevelEntryForXp(xp);
      return entry == null ? 1 : entry.Level;
    }

    /// <summary>
    /// Progress through the level that xp is in, from 0 to 1; 1 past the top level.
    /// </summary>
    public float LevelProgress(int xp) {
      // Both level helpers go through LevelEntryForXp, so Decorate must have built Levels first.
      // On an undecorated model, the null Levels throws.
      LevelEntry entry = LevelEntryForXp(xp);
      // Gives 1 in two cases: no levels at all, and xp at or past the top level's XpMax, where
      // LevelEntryForXp fell through to the last entry.
      if (entry == null || xp >= entry.XpMax) {
        return 1f;
      }
      LevelEntry previous;
      // The level starts at the XpMax of Level - 1, or at 0 when no such level exists, as for the
      // first level or after a gap in the numbering.
      int start = Levels.TryGetValue(entry.Level - 1, out previous) ? previous.XpMax : 0;
      // The float cast makes the division fractional. Example: level 1 ends at 100 and level 2 at
      // 250. xp 175 picks level 2 with a start of 100, so the result is 75 / 150 = 0.5.
      return (float)(xp - start) / (entry.XpMax - start);
    }

    private LevelEntry LevelEntryForXp(int xp) {
      LevelEntry result = null;
      // Sorts by Level on every call instead of trusting dictionary order, so entries are visited
      // from the lowest level upward.
      foreach (LevelEntry entry in Levels.Values.OrderBy(it => it.Level)) {
        // Assigned before the test, so when no entry ends the loop, the highest level is what
        // remains. xp 300 with levels ending at 100 and 250 yields level 2.
        result = entry;
        // Strict less-than: xp equal to a level's XpMax already belongs to the next level. With
        // level 1 ending at 100, xp 99 gives level 1 and xp 100 gives level 2.
        if (xp < entry.XpMax) {
          break;
        }
      }
      return result;
    }

    /// <summary>
    /// One of the blurb images, picked at random; null when there are none.
    /// </summary>
    public BlurbImageAsset RandomBlurbImage {
      get {
        // Indexing an empty list would throw, so the empty case returns first.
        if (BlurbImageList.Count == 0) {
          return null;
        }
        // Unity's integer Random.Range excludes its upper bound, giving an index from 0 to Count -
        // 1, each equally likely.
        return BlurbImageList[UnityEngine.Random.Range(0, BlurbImageList.Count)];
      }
    }

    /// <summary>
    /// The unlock row of the season at the mastery level that holds the planet, normal or boss;
    /// null when there is none.
    /// </summary>
    public MissionUnlock GetMissionUnlockFor(Season season, int masteryLevel, PlanetId planet) {
      // A linear scan with List.Find that returns the first row in MissionUnlocks order matching
      // the season id, the mastery level, and either a listed planet or the boss planet. SeasonId
      // and the planet's Value are compared as strings by content. season must be non-null. Needs
      // only Read, not Decorate.
      return MissionUnlocks.Find(it => it.SeasonId == season.SeasonId && it.MasteryLevel == masteryLevel
        && (it.PlanetIds.Contains(planet.Value) || it.BossPlanetId == planet.Value));
    }

    public Model() {
    }

    /// <summary>
    /// Reads field headers until the stop marker, letting each header's ID pick the case, so field
    /// order on the wire does not matter. Fields with an unknown ID, or a known ID with another
    /// wire type, are skipped. The 41 flags are checked only after the struct ends. A missing field
    /// therefore throws TProtocolException after all bytes were consumed, and the properties that
    /// did arrive have already been replaced.
    /// </summary>
    public void Read (TProtocol iprot) {
      // One flag per field, set only after that field's value has been read in full.
      bool isset_version = false;
      bool isset_characters = false;
      bool isset_skins = false;
      bool isset_skills = false;
      bool isset_skillUpgradeList = false;
      bool isset_missions = false;
      bool isset_missionUnlocks = false;
      bool isset_missionUnlockRewardList = false;
      bool isset_missionWaveList = false;
      bool isset_missionTriggerList = false;
      bool isset_maps = false;
      bool isset_missionRewardBrackets = false;
      bool isset_planets = false;
      bool isset_seasons = false;
      bool isset_tiers = false;
      bool isset_levelList = false;
      bool isset_rarityList = false;
      bool isset_currencies = false;
      bool isset_currencyItems = false;
      bool isset_characterXpItems = false;
      bool isset_storeItems = false;
      bool isset_gacha = false;
      bool isset_gachaOffers = false;
      bool isset_gachaGuarantee = false;
      bool isset_gachaBuckets = false;
      bool isset_dailyLoginBonuses = false;
      bool isset_eventRewardList = false;
      bool isset_eventLeaderboardRewardList = false;
      bool isset_achievementList = false;
      bool isset_messageTransportRules = false;
      bool isset_affinityRelationshipList = false;
      bool isset_interactives = false;
      bool isset_destructibles = false;
      bool isset_lootList = false;
      bool isset_blurbImageList = false;
      bool isset_characterDefaults = false;
      bool isset_suitAdvertisingStats = false;
      bool isset_numericalSettings = false;
      bool isset_stringSettings = false;
      bool isset_arraySettings = false;
      bool isset_missionVolumeList = false;
      TField field;
      iprot.ReadStructBegin();
      while (true) {
        field = iprot.ReadFieldBegin();
        // The stop marker written by Write ends the loop. Every field before it has already been
        // consumed.
        if (field.Type == TType.Stop) {
          break;
        }
        switch (field.ID) {
          case 1:
            // A version sent with another wire type is skipped, leaving its flag false. Read then
            // throws rather than taking a wrongly typed value.
            if (field.Type == TType.I32) {
              Version = iprot.ReadI32();
              isset_version = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 2:
            if (field.Type == TType.Map) {
              {
                // Each map field builds a new dictionary, so a field repeated on the wire replaces
                // the earlier one. Duplicate keys inside one map keep the last value, since the
                // indexer overwrites.
                Characters = new Dictionary<string, Character>();
                TMap _map0 = iprot.ReadMapBegin();
                // The header's count fixes how many pairs follow. Each pair is a string key
                // followed by a nested struct read in place.
                for( int _i1 = 0; _i1 < _map0.Count; ++_i1)
                {
                  string _key2;
                  Character _val3;
                  _key2 = iprot.ReadString();
                  _val3 = new Character();
                  // The value's own Read consumes exactly its struct. Any exception it throws
                  // leaves this Read with the remaining fields unread.
                  _val3.Read(iprot);
                  Characters[_key2] = _val3;
                }
                iprot.ReadMapEnd();
              }
              isset_characters = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 3:
            if (field.Type == TType.Map) {
              {
                // Skins, Skills and the other string-keyed struct maps follow the same pattern as
                // Characters, differing only in the value type constructed.
                Skins = new Dictionary<string, CharacterSkin>();
                TMap _map4 = iprot.ReadMapBegin();
                for( int _i5 = 0; _i5 < _map4.Count; ++_i5)
                {
                  string _key6;
                  CharacterSkin _val7;
                  _key6 = iprot.ReadString();
                  _val7 = new CharacterSkin();
                  _val7.Read(iprot);
                  Skins[_key6] = _val7;
                }
                iprot.ReadMapEnd();
              }
              isset_skins = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 4:
            if (field.Type == TType.Map) {
              {
                Skills = new Dictionary<string, Skill>();
                TMap _map8 = iprot.ReadMapBegin();
                for( int _i9 = 0; _i9 < _map8.Count; ++_i9)
                {
                  string _key10;
                  Skill _val11;
                  _key10 = iprot.ReadString();
                  _val11 = new Skill();
                  _val11.Read(iprot);
                  Skills[_key10] = _val11;
                }
                iprot.ReadMapEnd();
              }
              isset_skills = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 5:
            if (field.Type == TType.List) {
              {
                // Each list field also builds a new list, so a repeated field replaces the list
                // rather than extending it.
                SkillUpgradeList = new List<SkillUpgrade>();
                TList _list12 = iprot.ReadListBegin();
                for( int _i13 = 0; _i13 < _list12.Count; ++_i13)
                {
                  // Each element is a fresh object filled by its own Read before it is appended,
                  // so list order matches wire order.
                  SkillUpgrade _elem14 = new SkillUpgrade();
                  _elem14 = new SkillUpgrade();
                  _elem14.Read(iprot);
                  SkillUpgradeList.Add(_elem14);
                }
                iprot.ReadListEnd();
              }
              isset_skillUpgradeList = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 6:
            if (field.Type == TType.Map) {
              {
                // Missions stays a plain map, and Decorate builds nothing from it.
                Missions = new Dictionary<string, Mission>();
                TMap _map15 = iprot.ReadMapBegin();
                for( int _i16 = 0; _i16 < _map15.Count; ++_i16)
                {
                  string _key17;
                  Mission _val18;
                  _key17 = iprot.ReadString();
                  _val18 = new Mission();
                  _val18.Read(iprot);
                  Missions[_key17] = _val18;
                }
                iprot.ReadMapEnd();
              }
              isset_missions = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 7:
            if (field.Type == TType.List) {
              {
                // Rows are filled by MissionUnlock.Read, which throws unless all six of its fields
                // are present.
                MissionUnlocks = new List<MissionUnlock>();
                TList _list19 = iprot.ReadListBegin();
                for( int _i20 = 0; _i20 < _list19.Count; ++_i20)
                {
                  MissionUnlock _elem21 = new MissionUnlock();
                  _elem21 = new MissionUnlock();
                  _elem21.Read(iprot);
                  MissionUnlocks.Add(_elem21);
                }
                iprot.ReadListEnd();
              }
              isset_missionUnlocks = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 8:
            if (field.Type == TType.List) {
              {
                // Read in wire order, which becomes the order inside each MissionUnlockRewards
                // group.
                MissionUnlockRewardList = new List<MissionUnlockReward>();
                TList _list22 = iprot.ReadListBegin();
                for( int _i23 = 0; _i23 < _list22.Count; ++_i23)
                {
                  MissionUnlockReward _elem24 = new MissionUnlockReward();
                  _elem24 = new MissionUnlockReward();
                  _elem24.Read(iprot);
                  MissionUnlockRewardList.Add(_elem24);
                }
                iprot.ReadListEnd();
              }
              isset_missionUnlockRewardList = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 9:
            if (field.Type == TType.List) {
              {
                MissionWaveList = new List<MissionWave>();
                TList _list25 = iprot.ReadListBegin();
                for( int _i26 = 0; _i26 < _list25.Count; ++_i26)
                {
                  MissionWave _elem27 = new MissionWave();
                  _elem27 = new MissionWave();
                  _elem27.Read(iprot);
                  MissionWaveList.Add(_elem27);
                }
                iprot.ReadListEnd();
              }
              isset_missionWaveList = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 10:
            if (field.Type == TType.List) {
              {
                // Each row comes from MissionTrigger.Read, which needs its wave group id, target
                // type and trigger value.
                MissionTriggerList = new List<MissionTrigger>();
                TList _list28 = iprot.ReadListBegin();
                for( int _i29 = 0; _i29 < _list28.Count; ++_i29)
                {
                  MissionTrigger _elem30 = new MissionTrigger();
                  _elem30 = new MissionTrigger();
                  _elem30.Read(iprot);
                  MissionTriggerList.Add(_elem30);
                }
                iprot.ReadListEnd();
              }
              isset_missionTriggerList = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 11:
            if (field.Type == TType.Map) {
              {
                Maps = new Dictionary<string, MissionMap>();
                TMap _map31 = iprot.ReadMapBegin();
                for( int _i32 = 0; _i32 < _map31.Count; ++_i32)
                {
                  string _key33;
                  MissionMap _val34;
                  _key33 = iprot.ReadString();
                  _val34 = new MissionMap();
                  _val34.Read(iprot);
                  Maps[_key33] = _val34;
                }
                iprot.ReadMapEnd();
              }
              isset_maps = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 12:
            if (field.Type == TType.Map) {
              {
                // Each value comes from MissionRewardBracket.Read, which needs its field 2 list.
                MissionRewardBrackets = new Dictionary<string, MissionRewardBracket>();
                TMap _map35 = iprot.ReadMapBegin();
                for( int _i36 = 0; _i36 < _map35.Count; ++_i36)
                {
                  string _key37;
                  MissionRewardBracket _val38;
                  _key37 = iprot.ReadString();
                  _val38 = new MissionRewardBracket();
                  _val38.Read(iprot);
                  MissionRewardBrackets[_key37] = _val38;
                }
                iprot.ReadMapEnd();
              }
              isset_missionRewardBrackets = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 13:
            if (field.Type == TType.Map) {
              {
                Planets = new Dictionary<string, Planet>();
                TMap _map39 = iprot.ReadMapBegin();
                for( int _i40 = 0; _i40 < _map39.Count; ++_i40)
                {
                  string _key41;
                  Planet _val42;
                  _key41 = iprot.ReadString();
                  _val42 = new Planet();
                  _val42.Read(iprot);
                  Planets[_key41] = _val42;
                }
                iprot.ReadMapEnd();
              }
              isset_planets = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 14:
            if (field.Type == TType.Map) {
              {
                Seasons = new Dictionary<string, Season>();
                TMap _map43 = iprot.ReadMapBegin();
                for( int _i44 = 0; _i44 < _map43.Count; ++_i44)
                {
                  string _key45;
                  Season _val46;
                  _key45 = iprot.ReadString();
                  _val46 = new Season();
                  _val46.Read(iprot);
                  Seasons[_key45] = _val46;
                }
                iprot.ReadMapEnd();
              }
              isset_seasons = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 15:
            if (field.Type == TType.Map) {
              {
                Tiers = new Dictionary<string, Tier>();
                TMap _map47 = iprot.ReadMapBegin();
                for( int _i48 = 0; _i48 < _map47.Count; ++_i48)
                {
                  string _key49;
                  Tier _val50;
                  _key49 = iprot.ReadString();
                  _val50 = new Tier();
                  _val50.Read(iprot);
                  Tiers[_key49] = _val50;
                }
                iprot.ReadMapEnd();
              }
              isset_tiers = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 16:
            if (field.Type == TType.List) {
              {
                // Levels may arrive in any order, since LevelEntryForXp sorts them by Level
                // itself.
                LevelList = new List<LevelEntry>();
                TList _list51 = iprot.ReadListBegin();
                for( int _i52 = 0; _i52 < _list51.Count; ++_i52)
                {
                  LevelEntry _elem53 = new LevelEntry();
                  _elem53 = new LevelEntry();
                  _elem53.Read(iprot);
                  LevelList.Add(_elem53);
                }
                iprot.ReadListEnd();
              }
              isset_levelList = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 17:
            if (field.Type == TType.List) {
              {
                RarityList = new List<RarityEntry>();
                TList _list54 = iprot.ReadListBegin();
                for( int _i55 = 0; _i55 < _list54.Count; ++_i55)
                {
                  RarityEntry _elem56 = new RarityEntry();
                  _elem56 = new RarityEntry();
                  _elem56.Read(iprot);
                  RarityList.Add(_elem56);
                }
                iprot.ReadListEnd();
              }
              isset_rarityList = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 18:
            if (field.Type == TType.Map) {
              {
                Currencies = new Dictionary<string, Currency>();
                TMap _map57 = iprot.ReadMapBegin();
                for( int _i58 = 0; _i58 < _map57.Count; ++_i58)
                {
                  string _key59;
                  Currency _val60;
                  _key59 = iprot.ReadString();
                  _val60 = new Currency();
                  _val60.Read(iprot);
                  Currencies[_key59] = _val60;
                }
                iprot.ReadMapEnd();
              }
              isset_currencies = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 19:
            if (field.Type == TType.Map) {
              {
                CurrencyItems = new Dictionary<string, CurrencyItem>();
                TMap _map61 = iprot.ReadMapBegin();
                for( int _i62 = 0; _i62 < _map61.Count; ++_i62)
                {
                  string _key63;
                  CurrencyItem _val64;
                  _key63 = iprot.ReadString();
                  _val64 = new CurrencyItem();
                  _val64.Read(iprot);
                  CurrencyItems[_key63] = _val64;
                }
                iprot.ReadMapEnd();
              }
              isset_currencyItems = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 20:
            if (field.Type == TType.Map) {
              {
                CharacterXpItems = new Dictionary<string, CharacterXpItem>();
                TMap _map65 = iprot.ReadMapBegin();
                for( int _i66 = 0; _i66 < _map65.Count; ++_i66)
                {
                  string _key67;
                  CharacterXpItem _val68;
                  _key67 = iprot.ReadString();
                  _val68 = new CharacterXpItem();
                  _val68.Read(iprot);
                  CharacterXpItems[_key67] = _val68;
                }
                iprot.ReadMapEnd();
              }
              isset_characterXpItems = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 21:
            if (field.Type == TType.Map) {
              {
                StoreItems = new Dictionary<string, StoreItem>();
                TMap _map69 = iprot.ReadMapBegin();
                for( int _i70 = 0; _i70 < _map69.Count; ++_i70)
                {
                  string _key71;
                  StoreItem _val72;
                  _key71 = iprot.ReadString();
                  _val72 = new StoreItem();
                  _val72.Read(iprot);
                  StoreItems[_key71] = _val72;
                }
                iprot.ReadMapEnd();
              }
              isset_storeItems = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 22:
            if (field.Type == TType.Map) {
              {
                // Gacha is both this property and the value type. The assignment targets the
                // property, while new Gacha() below builds the type. GachaGuarantee and
                // SuitAdvertisingStats share their names the same way.
                Gacha = new Dictionary<string, Gacha>();
                TMap _map73 = iprot.ReadMapBegin();
                for( int _i74 = 0; _i74 < _map73.Count; ++_i74)
                {
                  string _key75;
                  Gacha _val76;
                  _key75 = iprot.ReadString();
                  _val76 = new Gacha();
                  _val76.Read(iprot);
                  Gacha[_key75] = _val76;
                }
                iprot.ReadMapEnd();
              }
              isset_gacha = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 23:
            if (field.Type == TType.Map) {
              {
                GachaOffers = new Dictionary<string, GachaOffer>();
                TMap _map77 = iprot.ReadMapBegin();
                for( int _i78 = 0; _i78 < _map77.Count; ++_i78)
                {
                  string _key79;
                  GachaOffer _val80;
                  _key79 = iprot.ReadString();
                  _val80 = new GachaOffer();
                  _val80.Read(iprot);
                  GachaOffers[_key79] = _val80;
                }
                iprot.ReadMapEnd();
              }
              isset_gachaOffers = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 24:
            if (field.Type == TType.Map) {
              {
                GachaGuarantee = new Dictionary<string, GachaGuarantee>();
                TMap _map81 = iprot.ReadMapBegin();
                for( int _i82 = 0; _i82 < _map81.Count; ++_i82)
                {
                  string _key83;
                  GachaGuarantee _val84;
                  _key83 = iprot.ReadString();
                  _val84 = new GachaGuarantee();
                  _val84.Read(iprot);
                  GachaGuarantee[_key83] = _val84;
                }
                iprot.ReadMapEnd();
              }
              isset_gachaGuarantee = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 25:
            if (field.Type == TType.Map) {
              {
                GachaBuckets = new Dictionary<string, GachaBucket>();
                TMap _map85 = iprot.ReadMapBegin();
                for( int _i86 = 0; _i86 < _map85.Count; ++_i86)
                {
                  string _key87;
                  GachaBucket _val88;
                  _key87 = iprot.ReadString();
                  _val88 = new GachaBucket();
                  _val88.Read(iprot);
                  GachaBuckets[_key87] = _val88;
                }
                iprot.ReadMapEnd();
              }
              isset_gachaBuckets = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 26:
            if (field.Type == TType.Map) {
              {
                DailyLoginBonuses = new Dictionary<string, DailyLoginBonus>();
                TMap _map89 = iprot.ReadMapBegin();
                for( int _i90 = 0; _i90 < _map89.Count; ++_i90)
                {
                  string _key91;
                  DailyLoginBonus _val92;
                  _key91 = iprot.ReadString();
                  _val92 = new DailyLoginBonus();
                  _val92.Read(iprot);
                  DailyLoginBonuses[_key91] = _val92;
                }
                iprot.ReadMapEnd();
              }
              isset_dailyLoginBonuses = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 27:
            if (field.Type == TType.List) {
              {
                EventRewardList = new List<EventReward>();
                TList _list93 = iprot.ReadListBegin();
                for( int _i94 = 0; _i94 < _list93.Count; ++_i94)
                {
                  EventReward _elem95 = new EventReward();
                  _elem95 = new EventReward();
                  _elem95.Read(iprot);
                  EventRewardList.Add(_elem95);
                }
                iprot.ReadListEnd();
              }
              isset_eventRewardList = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 28:
            if (field.Type == TType.List) {
              {
                EventLeaderboardRewardList = new List<EventLeaderboardReward>();
                TList _list96 = iprot.ReadListBegin();
                for( int _i97 = 0; _i97 < _list96.Count; ++_i97)
                {
                  EventLeaderboardReward _elem98 = new EventLeaderboardReward();
                  _elem98 = new EventLeaderboardReward();
                  _elem98.Read(iprot);
                  EventLeaderboardRewardList.Add(_elem98);
                }
                iprot.ReadListEnd();
              }
              isset_eventLeaderboardRewardList = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 29:
            if (field.Type == TType.List) {
              {
                AchievementList = new List<AchievementDefinition>();
                TList _list99 = iprot.ReadListBegin();
                for( int _i100 = 0; _i100 < _list99.Count; ++_i100)
                {
                  AchievementDefinition _elem101 = new AchievementDefinition();
                  _elem101 = new AchievementDefinition();
                  _elem101.Read(iprot);
                  AchievementList.Add(_elem101);
                }
                iprot.ReadListEnd();
              }
              isset_achievementList = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 30:
            if (field.Type == TType.Map) {
              {
                MessageTransportRules = new Dictionary<string, MessageTransportRule>();
                TMap _map102 = iprot.ReadMapBegin();
                for( int _i103 = 0; _i103 < _map102.Count; ++_i103)
                {
                  string _key104;
                  MessageTransportRule _val105;
                  _key104 = iprot.ReadString();
                  _val105 = new MessageTransportRule();
                  _val105.Read(iprot);
                  MessageTransportRules[_key104] = _val105;
                }
                iprot.ReadMapEnd();
              }
              isset_messageTransportRules = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 31:
            if (field.Type == TType.List) {
              {
                AffinityRelationshipList = new List<AffinityRelationship>();
                TList _list106 = iprot.ReadListBegin();
                for( int _i107 = 0; _i107 < _list106.Count; ++_i107)
                {
                  AffinityRelationship _elem108 = new AffinityRelationship();
                  _elem108 = new AffinityRelationship();
                  _elem108.Read(iprot);
                  AffinityRelationshipList.Add(_elem108);
                }
                iprot.ReadListEnd();
              }
              isset_affinityRelationshipList = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 32:
            if (field.Type == TType.Map) {
              {
                Interactives = new Dictionary<string, Interactive>();
                TMap _map109 = iprot.ReadMapBegin();
                for( int _i110 = 0; _i110 < _map109.Count; ++_i110)
                {
                  string _key111;
                  Interactive _val112;
                  _key111 = iprot.ReadString();
                  _val112 = new Interactive();
                  _val112.Read(iprot);
                  Interactives[_key111] = _val112;
                }
                iprot.ReadMapEnd();
              }
              isset_interactives = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 33:
            if (field.Type == TType.Map) {
              {
                Destructibles = new Dictionary<string, Destructible>();
                TMap _map113 = iprot.ReadMapBegin();
                for( int _i114 = 0; _i114 < _map113.Count; ++_i114)
                {
                  string _key115;
                  Destructible _val116;
                  _key115 = iprot.ReadString();
                  _val116 = new Destructible();
                  _val116.Read(iprot);
                  Destructibles[_key115] = _val116;
                }
                iprot.ReadMapEnd();
              }
              isset_destructibles = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 34:
            if (field.Type == TType.List) {
              {
                LootList = new List<Loot>();
                TList _list117 = iprot.ReadListBegin();
                for( int _i118 = 0; _i118 < _list117.Count; ++_i118)
                {
                  Loot _elem119 = new Loot();
                  _elem119 = new Loot();
                  _elem119.Read(iprot);
                  LootList.Add(_elem119);
                }
                iprot.ReadListEnd();
              }
              isset_lootList = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 35:
            if (field.Type == TType.List) {
              {
                // The list may be empty, in which case RandomBlurbImage returns null.
                BlurbImageList = new List<BlurbImageAsset>();
                TList _list120 = iprot.ReadListBegin();
                for( int _i121 = 0; _i121 < _list120.Count; ++_i121)
                {
                  BlurbImageAsset _elem122 = new BlurbImageAsset();
                  _elem122 = new BlurbImageAsset();
                  _elem122.Read(iprot);
                  BlurbImageList.Add(_elem122);
                }
                iprot.ReadListEnd();
              }
              isset_blurbImageList = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 36:
            if (field.Type == TType.Map) {
              {
                CharacterDefaults = new Dictionary<string, CharacterDefault>();
                TMap _map123 = iprot.ReadMapBegin();
                for( int _i124 = 0; _i124 < _map123.Count; ++_i124)
                {
                  string _key125;
                  CharacterDefault _val126;
                  _key125 = iprot.ReadString();
                  _val126 = new CharacterDefault();
                  _val126.Read(iprot);
                  CharacterDefaults[_key125] = _val126;
                }
                iprot.ReadMapEnd();
              }
              isset_characterDefaults = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 37:
            if (field.Type == TType.Map) {
              {
                SuitAdvertisingStats = new Dictionary<string, SuitAdvertisingStats>();
                TMap _map127 = iprot.ReadMapBegin();
                for( int _i128 = 0; _i128 < _map127.Count; ++_i128)
                {
                  string _key129;
                  SuitAdvertisingStats _val130;
                  _key129 = iprot.ReadString();
                  _val130 = new SuitAdvertisingStats();
                  _val130.Read(iprot);
                  SuitAdvertisingStats[_key129] = _val130;
                }
                iprot.ReadMapEnd();
              }
              isset_suitAdvertisingStats = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 38:
            if (field.Type == TType.Map) {
              {
                // Values are stored as wire doubles, so whole-number settings arrive as doubles
                // too and are converted by the getters.
                NumericalSettings = new Dictionary<string, double>();
                TMap _map131 = iprot.ReadMapBegin();
                for( int _i132 = 0; _i132 < _map131.Count; ++_i132)
                {
                  string _key133;
                  double _val134;
                  _key133 = iprot.ReadString();
                  _val134 = iprot.ReadDouble();
                  NumericalSettings[_key133] = _val134;
                }
                iprot.ReadMapEnd();
              }
              isset_numericalSettings = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 39:
            if (field.Type == TType.Map) {
              {
                StringSettings = new Dictionary<string, string>();
                TMap _map135 = iprot.ReadMapBegin();
                for( int _i136 = 0; _i136 < _map135.Count; ++_i136)
                {
                  string _key137;
                  string _val138;
                  _key137 = iprot.ReadString();
                  _val138 = iprot.ReadString();
                  StringSettings[_key137] = _val138;
                }
                iprot.ReadMapEnd();
              }
              isset_stringSettings = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 40:
            if (field.Type == TType.Map) {
              {
                // A map whose values are lists. Each key is followed by its own list header, its
                // strings and a ListEnd.
                ArraySettings = new Dictionary<string, List<string>>();
                TMap _map139 = iprot.ReadMapBegin();
                for( int _i140 = 0; _i140 < _map139.Count; ++_i140)
                {
                  string _key141;
                  List<string> _val142;
                  _key141 = iprot.ReadString();
                  {
                    _val142 = new List<string>();
                    TList _list143 = iprot.ReadListBegin();
                    for( int _i144 = 0; _i144 < _list143.Count; ++_i144)
                    {
                      string _elem145 = null;
                      _elem145 = iprot.ReadString();
                      _val142.Add(_elem145);
                    }
                    iprot.ReadListEnd();
                  }
                  ArraySettings[_key141] = _val142;
                }
                iprot.ReadMapEnd();
              }
              isset_arraySettings = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 41:
            if (field.Type == TType.List) {
              {
                // The last known field. Any ID above 41 falls to the default case.
                MissionVolumeList = new List<MissionVolume>();
                TList _list146 = iprot.ReadListBegin();
                for( int _i147 = 0; _i147 < _list146.Count; ++_i147)
                {
                  MissionVolume _elem148 = new MissionVolume();
                  _elem148 = new MissionVolume();
                  _elem148.Read(iprot);
                  MissionVolumeList.Add(_elem148);
                }
                iprot.ReadListEnd();
              }
              isset_missionVolumeList = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          // Skipping unknown IDs lets data with extra fields still load. The extras are dropped
          // and not written back by Write.
          default:
            TProtocolUtil.Skip(iprot, field.Type);
            break;
        }
        // Closes every field, whether it was read or skipped.
        iprot.ReadFieldEnd();
      }
      iprot.ReadStructEnd();
      // All 41 checks raise the same INVALID_DATA exception, so the error does not name the
      // missing field.
      if (!isset_version)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_characters)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_skins)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_skills)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_skillUpgradeList)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_missions)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_missionUnlocks)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_missionUnlockRewardList)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_missionWaveList)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_missionTriggerList)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_maps)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_missionRewardBrackets)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_planets)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_seasons)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_tiers)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_levelList)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_rarityList)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_currencies)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_currencyItems)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_characterXpItems)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_storeItems)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_gacha)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_gachaOffers)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_gachaGuarantee)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_gachaBuckets)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_dailyLoginBonuses)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_eventRewardList)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_eventLeaderboardRewardList)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_achievementList)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_messageTransportRules)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_affinityRelationshipList)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_interactives)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_destructibles)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_lootList)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_blurbImageList)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_characterDefaults)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_suitAdvertisingStats)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_numericalSettings)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_stringSettings)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_arraySettings)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_missionVolumeList)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
    }

    /// <summary>
    /// Writes all 41 fields in ID order and ends with a stop marker, which is exactly what Read
    /// needs. Every collection must be non-null, since each Count goes into a header. The lookups
    /// built by Decorate are not written, so a model read back from this output needs Decorate
    /// again before the lookups or level helpers are used.
    /// </summary>
    public void Write(TProtocol oprot) {
      TStruct struc = new TStruct("Model");
      oprot.WriteStructBegin(struc);
      // One TField is reused, with its Name, Type and ID reset before each WriteFieldBegin. Those
      // three assignments have to stay together for every field.
      TField field = new TField();
      field.Name = "version";
      field.Type = TType.I32;
      field.ID = 1;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32(Version);
      oprot.WriteFieldEnd();
      field.Name = "characters";
      field.Type = TType.Map;
      field.ID = 2;
      oprot.WriteFieldBegin(field);
      {
        // The header carries key type, value type and count before any entry, so the count has to
        // match the entries that follow.
        oprot.WriteMapBegin(new TMap(TType.String, TType.Struct, Characters.Count));
        // Entries go out in the dictionary's enumeration order, which Read does not depend on.
        foreach (string _iter0 in Characters.Keys)
        {
          oprot.WriteString(_iter0);
          Characters[_iter0].Write(oprot);
        }
        oprot.WriteMapEnd();
      }
      oprot.WriteFieldEnd();
      field.Name = "skins";
      field.Type = TType.Map;
      field.ID = 3;
      oprot.WriteFieldBegin(field);
      {
        oprot.WriteMapBegin(new TMap(TType.String, TType.Struct, Skins.Count));
        foreach (string _iter1 in Skins.Keys)
        {
          oprot.WriteString(_iter1);
          Skins[_iter1].Write(oprot);
        }
        oprot.WriteMapEnd();
      }
      oprot.WriteFieldEnd();
      field.Name = "skills";
      field.Type = TType.Map;
      field.ID = 4;
      oprot.WriteFieldBegin(field);
      {
        oprot.WriteMapBegin(new TMap(TType.String, TType.Struct, Skills.Count));
        foreach (string _iter2 in Skills.Keys)
        {
          oprot.WriteString(_iter2);
          Skills[_iter2].Write(oprot);
        }
        oprot.WriteMapEnd();
      }
      oprot.WriteFieldEnd();
      field.Name = "skillUpgradeList";
      field.Type = TType.List;
      field.ID = 5;
      oprot.WriteFieldBegin(field);
      {
        // Elements go out in list order, which after reading back is the order inside Decorate's
        // groups.
        oprot.WriteListBegin(new TList(TType.Struct, SkillUpgradeList.Count));
        foreach (SkillUpgrade _iter3 in SkillUpgradeList)
        {
          // Each element writes its own nested struct, with its own field headers and stop marker.
          _iter3.Write(oprot);
        }
        oprot.WriteListEnd();
      }
      oprot.WriteFieldEnd();
      field.Name = "missions";
      field.Type = TType.Map;
      field.ID = 6;
      oprot.WriteFieldBegin(field);
      {
        oprot.WriteMapBegin(new TMap(TType.String, TType.Struct, Missions.Count));
        foreach (string _iter4 in Missions.Keys)
        {
          oprot.WriteString(_iter4);
          Missions[_iter4].Write(oprot);
        }
        oprot.WriteMapEnd();
      }
      oprot.WriteFieldEnd();
      field.Name = "missionUnlocks";
      field.Type = TType.List;
      field.ID = 7;
      oprot.WriteFieldBegin(field);
      {
        // MissionUnlock.Write emits all six of its fields, so each row read back passes
        // MissionUnlock.Read.
        oprot.WriteListBegin(new TList(TType.Struct, MissionUnlocks.Count));
        foreach (MissionUnlock _iter5 in MissionUnlocks)
        {
          _iter5.Write(oprot);
        }
        oprot.WriteListEnd();
      }
      oprot.WriteFieldEnd();
      field.Name = "missionUnlockRewardList";
      field.Type = TType.List;
      field.ID = 8;
      oprot.WriteFieldBegin(field);
      {
        oprot.WriteListBegin(new TList(TType.Struct, MissionUnlockRewardList.Count));
        foreach (MissionUnlockReward _iter6 in MissionUnlockRewardList)
        {
          _iter6.Write(oprot);
        }
        oprot.WriteListEnd();
      }
      oprot.WriteFieldEnd();
      field.Name = "missionWaveList";
      field.Type = TType.List;
      field.ID = 9;
      oprot.WriteFieldBegin(field);
      {
        oprot.WriteListBegin(new TList(TType.Struct, MissionWaveList.Count));
        foreach (MissionWave _iter7 in MissionWaveList)
        {
          _iter7.Write(oprot);
        }
        oprot.WriteListEnd();
      }
      oprot.WriteFieldEnd();
      field.Name = "missionTriggerList";
      field.Type = TType.List;
      field.ID = 10;
      oprot.WriteFieldBegin(field);
      {
        oprot.WriteListBegin(new TList(TType.Struct, MissionTriggerList.Count));
        foreach (MissionTrigger _iter8 in MissionTriggerList)
        {
          _iter8.Write(oprot);
        }
        oprot.WriteListEnd();
      }
      oprot.WriteFieldEnd();
      field.Name = "maps";
      field.Type = TType.Map;
      field.ID = 11;
      oprot.WriteFieldBegin(field);
      {
        oprot.WriteMapBegin(new TMap(TType.String, TType.Struct, Maps.Count));
        foreach (string _iter9 in Maps.Keys)
        {
          oprot.WriteString(_iter9);
          Maps[_iter9].Write(oprot);
        }
        oprot.WriteMapEnd();
      }
      oprot.WriteFieldEnd();
      field.Name = "missionRewardBrackets";
      field.Type = TType.Map;
      field.ID = 12;
      oprot.WriteFieldBegin(field);
      {
        oprot.WriteMapBegin(new TMap(TType.String, TType.Struct, MissionRewardBrackets.Count));
        foreach (string _iter10 in MissionRewardBrackets.Keys)
        {
          oprot.WriteString(_iter10);
          MissionRewardBrackets[_iter10].Write(oprot);
        }
        oprot.WriteMapEnd();
      }
      oprot.WriteFieldEnd();
      field.Name = "planets";
      field.Type = TType.Map;
      field.ID = 13;
      oprot.WriteFieldBegin(field);
      {
        oprot.WriteMapBegin(new TMap(TType.String, TType.Struct, Planets.Count));
        foreach (string _iter11 in Planets.Keys)
        {
          oprot.WriteString(_iter11);
          Planets[_iter11].Write(oprot);
        }
        oprot.WriteMapEnd();
      }
      oprot.WriteFieldEnd();
      field.Name = "seasons";
      field.Type = TType.Map;
      field.ID = 14;
      oprot.WriteFieldBegin(field);
      {
        oprot.WriteMapBegin(new TMap(TType.String, TType.Struct, Seasons.Count));
        foreach (string _iter12 in Seasons.Keys)
        {
          oprot.WriteString(_iter12);
          Seasons[_iter12].Write(oprot);
        }
        oprot.WriteMapEnd();
      }
      oprot.WriteFieldEnd();
      field.Name = "tiers";
      field.Type = TType.Map;
      field.ID = 15;
      oprot.WriteFieldBegin(field);
      {
        oprot.WriteMapBegin(new TMap(TType.String, TType.Struct, Tiers.Count));
        foreach (string _iter13 in Tiers.Keys)
        {
          oprot.WriteString(_iter13);
          Tiers[_iter13].Write(oprot);
        }
        oprot.WriteMapEnd();
      }
      oprot.WriteFieldEnd();
      field.Name = "levelList";
      field.Type = TType.List;
      field.ID = 16;
      oprot.WriteFieldBegin(field);
      {
        oprot.WriteListBegin(new TList(TType.Struct, LevelList.Count));
        foreach (LevelEntry _iter14 in LevelList)
        {
          _iter14.Write(oprot);
        }
        oprot.WriteListEnd();
      }
      oprot.WriteFieldEnd();
      field.Name = "rarityList";
      field.Type = TType.List;
      field.ID = 17;
      oprot.WriteFieldBegin(field);
      {
        oprot.WriteListBegin(new TList(TType.Struct, RarityList.Count));
        foreach (RarityEntry _iter15 in RarityList)
        {
          _iter15.Write(oprot);
        }
        oprot.WriteListEnd();
      }
      oprot.WriteFieldEnd();
      field.Name = "currencies";
      field.Type = TType.Map;
      field.ID = 18;
      oprot.WriteFieldBegin(field);
      {
        oprot.WriteMapBegin(new TMap(TType.String, TType.Struct, Currencies.Count));
        foreach (string _iter16 in Currencies.Keys)
        {
          oprot.WriteString(_iter16);
          Currencies[_iter16].Write(oprot);
        }
        oprot.WriteMapEnd();
      }
      oprot.WriteFieldEnd();
      field.Name = "currencyItems";
      field.Type = TType.Map;
      field.ID = 19;
      oprot.WriteFieldBegin(field);
      {
        oprot.WriteMapBegin(new TMap(TType.String, TType.Struct, CurrencyItems.Count));
        foreach (string _iter17 in CurrencyItems.Keys)
        {
          oprot.WriteString(_iter17);
          CurrencyItems[_iter17].Write(oprot);
        }
        oprot.WriteMapEnd();
      }
      oprot.WriteFieldEnd();
      field.Name = "characterXpItems";
      field.Type = TType.Map;
      field.ID = 20;
      oprot.WriteFieldBegin(field);
      {
        oprot.WriteMapBegin(new TMap(TType.String, TType.Struct, CharacterXpItems.Count));
        foreach (string _iter18 in CharacterXpItems.Keys)
        {
          oprot.WriteString(_iter18);
          CharacterXpItems[_iter18].Write(oprot);
        }
        oprot.WriteMapEnd();
      }
      oprot.WriteFieldEnd();
      field.Name = "storeItems";
      field.Type = TType.Map;
      field.ID = 21;
      oprot.WriteFieldBegin(field);
      {
        oprot.WriteMapBegin(new TMap(TType.String, TType.Struct, StoreItems.Count));
        foreach (string _iter19 in StoreItems.Keys)
        {
          oprot.WriteString(_iter19);
          StoreItems[_iter19].Write(oprot);
        }
        oprot.WriteMapEnd();
      }
      oprot.WriteFieldEnd();
      field.Name = "gacha";
      field.Type = TType.Map;
      field.ID = 22;
      oprot.WriteFieldBegin(field);
      {
        oprot.WriteMapBegin(new TMap(TType.String, TType.Struct, Gacha.Count));
        foreach (string _iter20 in Gacha.Keys)
        {
          oprot.WriteString(_iter20);
          Gacha[_iter20].Write(oprot);
        }
        oprot.WriteMapEnd();
      }
      oprot.WriteFieldEnd();
      field.Name = "gachaOffers";
      field.Type = TType.Map;
      field.ID = 23;
      oprot.WriteFieldBegin(field);
      {
        oprot.WriteMapBegin(new TMap(TType.String, TType.Struct, GachaOffers.Count));
        foreach (string _iter21 in GachaOffers.Keys)
        {
          oprot.WriteString(_iter21);
          GachaOffers[_iter21].Write(oprot);
        }
        oprot.WriteMapEnd();
      }
      oprot.WriteFieldEnd();
      field.Name = "gachaGuarantee";
      field.Type = TType.Map;
      field.ID = 24;
      oprot.WriteFieldBegin(field);
      {
        oprot.WriteMapBegin(new TMap(TType.String, TType.Struct, GachaGuarantee.Count));
        foreach (string _iter22 in GachaGuarantee.Keys)
        {
          oprot.WriteString(_iter22);
          GachaGuarantee[_iter22].Write(oprot);
        }
        oprot.WriteMapEnd();
      }
      oprot.WriteFieldEnd();
      field.Name = "gachaBuckets";
      field.Type = TType.Map;
      field.ID = 25;
      oprot.WriteFieldBegin(field);
      {
        oprot.WriteMapBegin(new TMap(TType.String, TType.Struct, GachaBuckets.Count));
        foreach (string _iter23 in GachaBuckets.Keys)
        {
          oprot.WriteString(_iter23);
          GachaBuckets[_iter23].Write(oprot);
        }
        oprot.WriteMapEnd();
      }
      oprot.WriteFieldEnd();
      field.Name = "dailyLoginBonuses";
      field.Type = TType.Map;
      field.ID = 26;
      oprot.WriteFieldBegin(field);
      {
        oprot.WriteMapBegin(new TMap(TType.String, TType.Struct, DailyLoginBonuses.Count));
        foreach (string _iter24 in DailyLoginBonuses.Keys)
        {
          oprot.WriteString(_iter24);
          DailyLoginBonuses[_iter24].Write(oprot);
        }
        oprot.WriteMapEnd();
      }
      oprot.WriteFieldEnd();
      field.Name = "eventRewardList";
      field.Type = TType.List;
      field.ID = 27;
      oprot.WriteFieldBegin(field);
      {
        oprot.WriteListBegin(new TList(TType.Struct, EventRewardList.Count));
        foreach (EventReward _iter25 in EventRewardList)
        {
          _iter25.Write(oprot);
        }
        oprot.WriteListEnd();
      }
      oprot.WriteFieldEnd();
      field.Name = "eventLeaderboardRewardList";
      field.Type = TType.List;
      field.ID = 28;
      oprot.WriteFieldBegin(field);
      {
        oprot.WriteListBegin(new TList(TType.Struct, EventLeaderboardRewardList.Count));
        foreach (EventLeaderboardReward _iter26 in EventLeaderboardRewardList)
        {
          _iter26.Write(oprot);
        }
        oprot.WriteListEnd();
      }
      oprot.WriteFieldEnd();
      field.Name = "achievementList";
      field.Type = TType.List;
      field.ID = 29;
      oprot.WriteFieldBegin(field);
      {
        oprot.WriteListBegin(new TList(TType.Struct, AchievementList.Count));
        foreach (AchievementDefinition _iter27 in AchievementList)
        {
          _iter27.Write(oprot);
        }
        oprot.WriteListEnd();
      }
      oprot.WriteFieldEnd();
      field.Name = "messageTransportRules";
      field.Type = TType.Map;
      field.ID = 30;
      oprot.WriteFieldBegin(field);
      {
        oprot.WriteMapBegin(new TMap(TType.String, TType.Struct, MessageTransportRules.Count));
        foreach (string _iter28 in MessageTransportRules.Keys)
        {
          oprot.WriteString(_iter28);
          MessageTransportRules[_iter28].Write(oprot);
        }
        oprot.WriteMapEnd();
      }
      oprot.WriteFieldEnd();
      field.Name = "affinityRelationshipList";
      field.Type = TType.List;
      field.ID = 31;
      oprot.WriteFieldBegin(field);
      {
        oprot.WriteListBegin(new TList(TType.Struct, AffinityRelationshipList.Count));
        foreach (AffinityRelationship _iter29 in AffinityRelationshipList)
        {
          _iter29.Write(oprot);
        }
        oprot.WriteListEnd();
      }
      oprot.WriteFieldEnd();
      field.Name = "interactives";
      field.Type = TType.Map;
      field.ID = 32;
      oprot.WriteFieldBegin(field);
      {
        oprot.WriteMapBegin(new TMap(TType.String, TType.Struct, Interactives.Count));
        foreach (string _iter30 in Interactives.Keys)
        {
          oprot.WriteString(_iter30);
          Interactives[_iter30].Write(oprot);
        }
        oprot.WriteMapEnd();
      }
      oprot.WriteFieldEnd();
      field.Name = "destructibles";
      field.Type = TType.Map;
      field.ID = 33;
      oprot.WriteFieldBegin(field);
      {
        oprot.WriteMapBegin(new TMap(TType.String, TType.Struct, Destructibles.Count));
        foreach (string _iter31 in Destructibles.Keys)
        {
          oprot.WriteString(_iter31);
          Destructibles[_iter31].Write(oprot);
        }
        oprot.WriteMapEnd();
      }
      oprot.WriteFieldEnd();
      field.Name = "lootList";
      field.Type = TType.List;
      field.ID = 34;
      oprot.WriteFieldBegin(field);
      {
        oprot.WriteListBegin(new TList(TType.Struct, LootList.Count));
        foreach (Loot _iter32 in LootList)
        {
          _iter32.Write(oprot);
        }
        oprot.WriteListEnd();
      }
      oprot.WriteFieldEnd();
      field.Name = "blurbImageList";
      field.Type = TType.List;
      field.ID = 35;
      oprot.WriteFieldBegin(field);
      {
        oprot.WriteListBegin(new TList(TType.Struct, BlurbImageList.Count));
        foreach (BlurbImageAsset _iter33 in BlurbImageList)
        {
          _iter33.Write(oprot);
        }
        oprot.WriteListEnd();
      }
      oprot.WriteFieldEnd();
      field.Name = "characterDefaults";
      field.Type = TType.Map;
      field.ID = 36;
      oprot.WriteFieldBegin(field);
      {
        oprot.WriteMapBegin(new TMap(TType.String, TType.Struct, CharacterDefaults.Count));
        foreach (string _iter34 in CharacterDefaults.Keys)
        {
          oprot.WriteString(_iter34);
          CharacterDefaults[_iter34].Write(oprot);
        }
        oprot.WriteMapEnd();
      }
      oprot.WriteFieldEnd();
      field.Name = "suitAdvertisingStats";
      field.Type = TType.Map;
      field.ID = 37;
      oprot.WriteFieldBegin(field);
      {
        oprot.WriteMapBegin(new TMap(TType.String, TType.Struct, SuitAdvertisingStats.Count));
        foreach (string _iter35 in SuitAdvertisingStats.Keys)
        {
          oprot.WriteString(_iter35);
          SuitAdvertisingStats[_iter35].Write(oprot);
        }
        oprot.WriteMapEnd();
      }
      oprot.WriteFieldEnd();
      field.Name = "numericalSettings";
      field.Type = TType.Map;
      field.ID = 38;
      oprot.WriteFieldBegin(field);
      {
        // The value type is Double, matching the ReadDouble calls in Read's field 38 case.
        oprot.WriteMapBegin(new TMap(TType.String, TType.Double, NumericalSettings.Count));
        foreach (string _iter36 in NumericalSettings.Keys)
        {
          oprot.WriteString(_iter36);
          oprot.WriteDouble(NumericalSettings[_iter36]);
        }
        oprot.WriteMapEnd();
      }
      oprot.WriteFieldEnd();
      field.Name = "stringSettings";
      field.Type = TType.Map;
      field.ID = 39;
      oprot.WriteFieldBegin(field);
      {
        oprot.WriteMapBegin(new TMap(TType.String, TType.String, StringSettings.Count));
        foreach (string _iter37 in StringSettings.Keys)
        {
          oprot.WriteString(_iter37);
          oprot.WriteString(StringSettings[_iter37]);
        }
        oprot.WriteMapEnd();
      }
      oprot.WriteFieldEnd();
      field.Name = "arraySettings";
      field.Type = TType.Map;
      field.ID = 40;
      oprot.WriteFieldBegin(field);
      {
        // The outer header declares List values. Each entry then writes its own inner header with
        // a String element type and that list's count.
        oprot.WriteMapBegin(new TMap(TType.String, TType.List, ArraySettings.Count));
        foreach (string _iter38 in ArraySettings.Keys)
        {
          oprot.WriteString(_iter38);
          {
            oprot.WriteListBegin(new TList(TType.String, ArraySettings[_iter38].Count));
            foreach (string _iter39 in ArraySettings[_iter38])
            {
              oprot.WriteString(_iter39);
            }
            oprot.WriteListEnd();
          }
        }
        oprot.WriteMapEnd();
      }
      oprot.WriteFieldEnd();
      field.Name = "missionVolumeList";
      field.Type = TType.List;
      field.ID = 41;
      oprot.WriteFieldBegin(field);
      {
        oprot.WriteListBegin(new TList(TType.Struct, MissionVolumeList.Count));
        foreach (MissionVolume _iter40 in MissionVolumeList)
        {
          _iter40.Write(oprot);
        }
        oprot.WriteListEnd();
      }
      oprot.WriteFieldEnd();
      // This marker is what ends the field loop in Read.
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    /// <summary>
    /// Collections append through their own ToString, which for List and Dictionary gives the type
    /// name. The output shows Version and the collection types rather than table contents.
    /// </summary>
    public override string ToString() {
      StringBuilder __sb = new StringBuilder("Model(");
      __sb.Append("Version: ");
      __sb.Append(this.Version);
      __sb.Append(",Characters: ");
      __sb.Append(this.Characters);
      __sb.Append(",Skins: ");
      __sb.Append(this.Skins);
      __sb.Append(",Skills: ");
      __sb.Append(this.Skills);
      __sb.Append(",SkillUpgradeList: ");
      __sb.Append(this.SkillUpgradeList);
      __sb.Append(",Missions: ");
      __sb.Append(this.Missions);
      __sb.Append(",MissionUnlocks: ");
      __sb.Append(this.MissionUnlocks);
      __sb.Append(",MissionUnlockRewardList: ");
      __sb.Append(this.MissionUnlockRewardList);
      __sb.Append(",MissionWaveList: ");
      __sb.Append(this.MissionWaveList);
      __sb.Append(",MissionTriggerList: ");
      __sb.Append(this.MissionTriggerList);
      __sb.Append(",Maps: ");
      __sb.Append(this.Maps);
      __sb.Append(",MissionRewardBrackets: ");
      __sb.Append(this.MissionRewardBrackets);
      __sb.Append(",Planets: ");
      __sb.Append(this.Planets);
      __sb.Append(",Seasons: ");
      __sb.Append(this.Seasons);
      __sb.Append(",Tiers: ");
      __sb.Append(this.Tiers);
      __sb.Append(",LevelList: ");
      __sb.Append(this.LevelList);
      __sb.Append(",RarityList: ");
      __sb.Append(this.RarityList);
      __sb.Append(",Currencies: ");
      __sb.Append(this.Currencies);
      __sb.Append(",CurrencyItems: ");
      __sb.Append(this.CurrencyItems);
      __sb.Append(",CharacterXpItems: ");
      __sb.Append(this.CharacterXpItems);
      __sb.Append(",StoreItems: ");
      __sb.Append(this.StoreItems);
      __sb.Append(",Gacha: ");
      __sb.Append(this.Gacha);
      __sb.Append(",GachaOffers: ");
      __sb.Append(this.GachaOffers);
      __sb.Append(",GachaGuarantee: ");
      __sb.Append(this.GachaGuarantee);
      __sb.Append(",GachaBuckets: ");
      __sb.Append(this.GachaBuckets);
      __sb.Append(",DailyLoginBonuses: ");
      __sb.Append(this.DailyLoginBonuses);
      __sb.Append(",EventRewardList: ");
      __sb.Append(this.EventRewardList);
      __sb.Append(",EventLeaderboardRewardList: ");
      __sb.Append(this.EventLeaderboardRewardList);
      __sb.Append(",AchievementList: ");
      __sb.Append(this.AchievementList);
      __sb.Append(",MessageTransportRules: ");
      __sb.Append(this.MessageTransportRules);
      __sb.Append(",AffinityRelationshipList: ");
      __sb.Append(this.AffinityRelationshipList);
      __sb.Append(",Interactives: ");
      __sb.Append(this.Interactives);
      __sb.Append(",Destructibles: ");
      __sb.Append(this.Destructibles);
      __sb.Append(",LootList: ");
      __sb.Append(this.LootList);
      __sb.Append(",BlurbImageList: ");
      __sb.Append(this.BlurbImageList);
      __sb.Append(",CharacterDefaults: ");
      __sb.Append(this.CharacterDefaults);
      __sb.Append(",SuitAdvertisingStats: ");
      __sb.Append(this.SuitAdvertisingStats);
      __sb.Append(",NumericalSettings: ");
      __sb.Append(this.NumericalSettings);
      __sb.Append(",StringSettings: ");
      __sb.Append(this.StringSettings);
      __sb.Append(",ArraySettings: ");
      __sb.Append(this.ArraySettings);
      __sb.Append(",MissionVolumeList: ");
      __sb.Append(this.MissionVolumeList);
      __sb.Append(")");
      return __sb.ToString();
    }
  }
}
