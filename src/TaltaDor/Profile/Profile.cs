/*
 * Holds the player's profile as a Thrift struct and adds lookups on the decoded data. Read and
 * Write map fifteen fields by id: ten are required and tracked only during Read, while the gamer
 * tag, division info, notifications, mission progress and XP item map are optional, each behind a
 * setter that raises its flag in __isset so Write can leave it out. The helpers find characters in
 * Characters by id, and they work out currency balances by combining the stored CurrencyValue with
 * the Currency definition in Model.Instance, treating a currency as recharging only when both
 * carry the needed timing data. DecorateLocalProfile fills in squad members that lack a character
 * state, and SaveLocalProfile serializes the profile through ThriftUtility and keeps it in Unity
 * PlayerPrefs.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Thrift;
using Thrift.Protocol;
using TaltaDor.DataModel;

namespace TaltaDor.Profile {
  /// <summary>
  /// The player's profile as the lobby sends it: characters and squad, currencies, division,
  /// notifications, mission progress and achievements.
  /// </summary>
  [Serializable]
  public class Profile : TAbstractBase, TBase {

    public long PlayerId { get; set; }

    private string _gamerTag;
    public string GamerTag {
      get {
        return _gamerTag;
      }
      set {
        __isset.gamerTag = true;
        this._gamerTag = value;
      }
    }

    public long RegistrationDate { get; set; }

    /// <summary>
    /// Keyed by the string form of a character id; CharacterForId looks up id.Value here, and
    /// DecorateLocalProfile adds entries keyed by the strings in Squad.
    /// </summary>
    public Dictionary<string, CharacterState> Characters { get; set; }

    public List<string> Squad { get; set; }

    /// <summary>
    /// Keyed by the currency id string; each value holds the stored amount, a refill count and,
    /// when flagged, the time of its last update.
    /// </summary>
    public Dictionary<string, CurrencyValue> Currencies { get; set; }

    private DivisionInfo _divisionInfo;
    public DivisionInfo DivisionInfo {
      get {
        return _divisionInfo;
      }
      set {
        __isset.divisionInfo = true;
        this._divisionInfo = value;
      }
    }

    public int EventPoints { get; set; }

    public double Handicap { get; set; }

    private Dictionary<string, Notification> _notifications;
    public Dictionary<string, Notification> Notifications {
      get {
        return _notifications;
      }
      set {
        __isset.notifications = true;
        this._notifications = value;
      }
    }

    private Dictionary<string, MissionProgress> _missionProgress;
    public Dictionary<string, MissionProgress> MissionProgress {
      get {
        return _missionProgress;
      }
      set {
        __isset.missionProgress = true;
        this._missionProgress = value;
      }
    }

    public int MissionMasteryLevel { get; set; }

    public List<string> AchievementProgress { get; set; }

    public Dictionary<string, int> TrackedStats { get; set; }

    private Dictionary<string, int> _xpCharItems;
    public Dictionary<string, int> XpCharItems {
      get {
        return _xpCharItems;
      }
      set {
        __isset.xpCharItems = true;
        this._xpCharItems = value;
      }
    }

    /// <summary>
    /// The state of the character; null when the profile doesn't own it.
    /// </summary>
    public CharacterState CharacterForId(CharacterId id) {
      // TryGetValue leaves state null when the key is absent, and that null is what this method
      // returns; Characters itself must be non-null.
      CharacterState state;
      Characters.TryGetValue(id.Value, out state);
      return state;
    }

    /// <summary>
    /// The active suit of the character; an invalid id when the profile doesn't own it.
    /// </summary>
    public CharacterSuitId SuitForCharacter(CharacterId id) {
      CharacterState state = CharacterForId(id);
      // A profile without the character yields the default suit id, so the cast only ever runs on
      // an owned character's ActiveSkinId.
      return state == null ? new CharacterSuitId() : (CharacterSuitId)state.ActiveSkinId;
    }

    /// <summary>
    /// A character the profile doesn't own reports R1, so callers can't tell it apart from an owned
    /// R1 character by this value alone.
    /// </summary>
    public Rarity GetRarityForCharacter(CharacterId id) {
      CharacterState state = CharacterForId(id);
      return state == null ? TaltaDor.DataModel.Rarity.R1 : state.Rarity;
    }

    /// <summary>
    /// The balance now: a recharging currency (one the model gives a recharge rate) has gained one
    /// point per RechargeRate seconds since its last update, up to its MaxRecharge.
    /// </summary>
    public int GetCurrency(CurrencyId id) {
      CurrencyValue value;
      // A currency absent from the profile counts as 0 before any model lookup, so a missing model
      // makes no difference in that case.
      if (!Currencies.TryGetValue(id.Value, out value)) {
        return 0;
      }
      // Null means the stored amount is taken as current: with no model loaded, or with a
      // definition that has no rechargeRate set, a stored Value of 7 is returned as 7.
      Currency currency = RechargingCurrency(id, value);
      if (currency == null) {
        return value.Value;
      }
      // Only recharging currencies reach here; LastUpdate is converted to a Timestamp and passed
      // with the stored amount and the model's cap and rate, so the result can differ from Value
      // while the stored data stays untouched.
      return Regeneration.GetCurrentValue(value.Value, (BridaFen.Timestamp)value.LastUpdate, currency.MaxRecharge, currency.RechargeRate);
    }

    public int GetRechargeMaxCurrency(CurrencyId id) {
      Currency currency;
      // Reads only the model, not the profile, and returns the cap whether or not the currency has
      // a recharge rate; no model or an unknown id gives 0.
      if (Model.Instance == null || !Model.Instance.Currencies.TryGetValue(id.Value, out currency)) {
        return 0;
      }
      return currency.MaxRecharge;
    }

    /// <summary>
    /// Seconds until the next point of a recharging currency; 0 when it isn't recharging.
    /// </summary>
    public int GetSecondsForNextCurrencyRecharge(CurrencyId id) {
      CurrencyValue value;
      // Missing from the profile gives 0, the same as a currency that doesn't recharge, so a 0
      // from this method doesn't tell these cases apart.
      if (!Currencies.TryGetValue(id.Value, out value)) {
        return 0;
      }
      Currency currency = RechargingCurrency(id, value);
      if (currency == null) {
        return 0;
      }
      // Passes the same amount, timestamp, cap and rate as GetCurrency, so both methods agree on
      // which currencies recharge and from what state.
      return Regeneration.TimeToRecharge(Regeneration.RechargeRequest.next, value.Value, (BridaFen.Timestamp)value.LastUpdate, currency.MaxRecharge, currency.RechargeRate);
    }

    /// <summary>
    /// The rule both balance methods share: a currency recharges only when the model is loaded,
    /// defines it, gives it a rechargeRate, and the profile's value carries a lastUpdate; if any of
    /// these is missing, the result is null and the stored amount is used as is. The checks
    /// short-circuit left to right, so Model.Instance is never dereferenced while it is null.
    /// </summary>
    private static Currency RechargingCurrency(CurrencyId id, CurrencyValue value) {
      Currency currency;
      if (Model.Instance == null || !Model.Instance.Currencies.TryGetValue(id.Value, out currency)
          || !currency.__isset.rechargeRate || !value.__isset.lastUpdate) {
        return null;
      }
      return currency;
    }

    /// <summary>
    /// Goes through GetCurrency, so battle energy includes regeneration when that currency
    /// recharges.
    /// </summary>
    public int GetBattleEnergy() {
      return GetCurrency(DataModelConstants.BattleEnergy);
    }

    /// <summary>
    /// The battle energy refill items the player holds.
    /// </summary>
    public int GetBattleEnergyRefill() {
      CurrencyValue value;
      // Reads Refills straight from the stored value, with no model lookup or regeneration; a
      // profile without a battle energy entry reports 0.
      return Currencies.TryGetValue(DataModelConstants.BattleEnergy, out value) ? value.Refills : 0;
    }

    /// <summary>
    /// Readies a profile from the server or from bytes for use here: every squad member gets a
    /// character state, a default one when the profile has none for it.
    /// </summary>
    public void DecorateLocalProfile() {
      // Squad and Characters must both be non-null. For a squad of "a" and "b" where Characters
      // holds only "a", one state is added for "b" and the existing "a" is left untouched. A
      // duplicate squad entry finds its key the second time and adds nothing, and characters
      // outside the squad are never removed.
      foreach (string id in Squad) {
        if (!Characters.ContainsKey(id)) {
          Characters[id] = CharacterState.Alloc((CharacterId)id);
        }
      }
    }

    /// <summary>
    /// Keeps the profile with its local changes on this device, under the player's id.
    /// </summary>
    public void SaveLocalProfile() {
      byte[] data;
      // Save reports failure through its returned string; on a non-null result nothing is written,
      // so any copy saved earlier under the same key stays in place.
      string error = ThriftUtility.Save(this, "local profile", out data, ThriftUtility.SecureMode.Default);
      if (error != null) {
        Log.Error("Can't save the local profile: {0}", error);
        return;
      }
      // SetString takes text, so the bytes go in as Base64 under a key built from the id; PlayerId
      // 42 gives the key localProfile_42, so each player on the device keeps a separate entry.
      UnityEngine.PlayerPrefs.SetString("localProfile_" + PlayerId, Convert.ToBase64String(data));
      // Save flushes the preferences to storage now instead of waiting for the application to
      // quit.
      UnityEngine.PlayerPrefs.Save();
    }

    /// <summary>
    /// Presence flags for the five optional fields only; they start false, the setters raise them,
    /// and nothing in this class lowers them, so a field once assigned, even to null, stays
    /// flagged.
    /// </summary>
    public Isset __isset;
    [Serializable]
    public struct Isset {
      public bool gamerTag;
      public bool divisionInfo;
      public bool notifications;
      public bool missionProgress;
      public bool xpCharItems;
    }

    public Profile() {
    }

    /// <summary>
    /// Only required fields get a local flag; optional ones are marked through their setters.
    /// Fields absent from the stream keep whatever the object held before, so reading into a reused
    /// Profile can leave earlier optional values in place.
    /// </summary>
    public void Read (TProtocol iprot) {
      bool isset_playerId = false;
      bool isset_registrationDate = false;
      bool isset_characters = false;
      bool isset_squad = false;
      bool isset_currencies = false;
      bool isset_eventPoints = false;
      bool isset_handicap = false;
      bool isset_missionMasteryLevel = false;
      bool isset_achievementProgress = false;
      bool isset_trackedStats = false;
      TField field;
      iprot.ReadStructBegin();
      while (true) {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) {
          break;
        }
        switch (field.ID) {
          case 1:
            if (field.Type == TType.I64) {
              PlayerId = iprot.ReadI64();
              isset_playerId = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 2:
            if (field.Type == TType.String) {
              GamerTag = iprot.ReadString();
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 3:
            if (field.Type == TType.I64) {
              RegistrationDate = iprot.ReadI64();
              isset_registrationDate = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 4:
            if (field.Type == TType.Map) {
              {
                // Each map field builds a new dictionary that replaces any earlier one; the header
                // count drives the loop, and a key repeated on the wire keeps its last value
                // because the indexer overwrites.
                Characters = new Dictionary<string, CharacterState>();
                TMap _map0 = iprot.ReadMapBegin();
                for( int _i1 = 0; _i1 < _map0.Count; ++_i1)
                {
                  string _key2;
                  CharacterState _val3;
                  _key2 = iprot.ReadString();
                  // Each value is a nested struct read by its own Read from the same protocol, so
                  // a failure inside it propagates out of this Read partway through the map.
                  _val3 = new CharacterState();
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
          case 5:
            if (field.Type == TType.List) {
              {
                Squad = new List<string>();
                TList _list4 = iprot.ReadListBegin();
                for( int _i5 = 0; _i5 < _list4.Count; ++_i5)
                {
                  string _elem6 = null;
                  _elem6 = iprot.ReadString();
                  Squad.Add(_elem6);
                }
                iprot.ReadListEnd();
              }
              isset_squad = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 6:
            if (field.Type == TType.Map) {
              {
                Currencies = new Dictionary<string, CurrencyValue>();
                TMap _map7 = iprot.ReadMapBegin();
                for( int _i8 = 0; _i8 < _map7.Count; ++_i8)
                {
                  string _key9;
                  CurrencyValue _val10;
                  _key9 = iprot.ReadString();
                  _val10 = new CurrencyValue();
                  _val10.Read(iprot);
                  Currencies[_key9] = _val10;
                }
                iprot.ReadMapEnd();
              }
              isset_currencies = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 7:
            if (field.Type == TType.Struct) {
              // DivisionInfo is assigned before its Read runs, so the flag is raised and the
              // object attached even if reading the nested struct throws.
              DivisionInfo = new DivisionInfo();
              DivisionInfo.Read(iprot);
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 8:
            if (field.Type == TType.I32) {
              EventPoints = iprot.ReadI32();
              isset_eventPoints = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 9:
            if (field.Type == TType.Double) {
              Handicap = iprot.ReadDouble();
              isset_handicap = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 10:
            if (field.Type == TType.Map) {
              {
                Notifications = new Dictionary<string, Notification>();
                TMap _map11 = iprot.ReadMapBegin();
                for( int _i12 = 0; _i12 < _map11.Count; ++_i12)
                {
                  string _key13;
                  Notification _val14;
                  _key13 = iprot.ReadString();
                  _val14 = new Notification();
                  _val14.Read(iprot);
                  Notifications[_key13] = _val14;
                }
                iprot.ReadMapEnd();
              }
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 11:
            if (field.Type == TType.Map) {
              {
                // The property shares its name with the MissionProgress type: the left side is the
                // property, and the new dictionary holds MissionProgress structs from this
                // namespace.
                MissionProgress = new Dictionary<string, MissionProgress>();
                TMap _map15 = iprot.ReadMapBegin();
                for( int _i16 = 0; _i16 < _map15.Count; ++_i16)
                {
                  string _key17;
                  MissionProgress _val18;
                  _key17 = iprot.ReadString();
                  _val18 = new MissionProgress();
                  _val18.Read(iprot);
                  MissionProgress[_key17] = _val18;
                }
                iprot.ReadMapEnd();
              }
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 12:
            if (field.Type == TType.I32) {
              MissionMasteryLevel = iprot.ReadI32();
              isset_missionMasteryLevel = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 13:
            if (field.Type == TType.List) {
              {
                AchievementProgress = new List<string>();
                TList _list19 = iprot.ReadListBegin();
                for( int _i20 = 0; _i20 < _list19.Count; ++_i20)
                {
                  string _elem21 = null;
                  _elem21 = iprot.ReadString();
                  AchievementProgress.Add(_elem21);
                }
                iprot.ReadListEnd();
              }
              isset_achievementProgress = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 14:
            if (field.Type == TType.Map) {
              {
                TrackedStats = new Dictionary<string, int>();
                TMap _map22 = iprot.ReadMapBegin();
                for( int _i23 = 0; _i23 < _map22.Count; ++_i23)
                {
                  string _key24;
                  int _val25;
                  _key24 = iprot.ReadString();
                  _val25 = iprot.ReadI32();
                  TrackedStats[_key24] = _val25;
                }
                iprot.ReadMapEnd();
              }
              isset_trackedStats = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 15:
            if (field.Type == TType.Map) {
              {
                XpCharItems = new Dictionary<string, int>();
                TMap _map26 = iprot.ReadMapBegin();
                for( int _i27 = 0; _i27 < _map26.Count; ++_i27)
                {
                  string _key28;
                  int _val29;
                  _key28 = iprot.ReadString();
                  _val29 = iprot.ReadI32();
                  XpCharItems[_key28] = _val29;
                }
                iprot.ReadMapEnd();
              }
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
      // The ten required fields are checked in id order after the struct ends; the first one
      // missing throws, and fields already read stay on the object.
      if (!isset_playerId)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_registrationDate)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_characters)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_squad)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_currencies)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_eventPoints)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_handicap)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_missionMasteryLevel)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_achievementProgress)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_trackedStats)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
    }

    /// <summary>
    /// Required maps and lists are written with no null checks, so Characters, Squad, Currencies,
    /// AchievementProgress and TrackedStats must be non-null; a Profile built with the default
    /// constructor has them all null until they are assigned.
    /// </summary>
    public void Write(TProtocol oprot) {
      TStruct struc = new TStruct("Profile");
      oprot.WriteStructBegin(struc);
      TField field = new TField();
      field.Name = "playerId";
      field.Type = TType.I64;
      field.ID = 1;
      oprot.WriteFieldBegin(field);
      oprot.WriteI64(PlayerId);
      oprot.WriteFieldEnd();
      // Optional fields are written only when flagged and non-null; a profile read from a stream
      // that had ids 2, 7, 10, 11 and 15 writes them all back, since Read set them through the
      // setters.
      if (GamerTag != null && __isset.gamerTag) {
        field.Name = "gamerTag";
        field.Type = TType.String;
        field.ID = 2;
        oprot.WriteFieldBegin(field);
        oprot.WriteString(GamerTag);
        oprot.WriteFieldEnd();
      }
      field.Name = "registrationDate";
      field.Type = TType.I64;
      field.ID = 3;
      oprot.WriteFieldBegin(field);
      oprot.WriteI64(RegistrationDate);
      oprot.WriteFieldEnd();
      field.Name = "characters";
      field.Type = TType.Map;
      field.ID = 4;
      oprot.WriteFieldBegin(field);
      {
        oprot.WriteMapBegin(new TMap(TType.String, TType.Struct, Characters.Count));
        // Entries go out in the dictionary's enumeration order, each key followed by its value
        // looked up by index, so the map must not change while Write runs.
        foreach (string _iter0 in Characters.Keys)
        {
          oprot.WriteString(_iter0);
          Characters[_iter0].Write(oprot);
        }
        oprot.WriteMapEnd();
      }
      oprot.WriteFieldEnd();
      field.Name = "squad";
      field.Type = TType.List;
      field.ID = 5;
      oprot.WriteFieldBegin(field);
      {
        oprot.WriteListBegin(new TList(TType.String, Squad.Count));
        foreach (string _iter1 in Squad)
        {
          oprot.WriteString(_iter1);
        }
        oprot.WriteListEnd();
      }
      oprot.WriteFieldEnd();
      field.Name = "currencies";
      field.Type = TType.Map;
      field.ID = 6;
      oprot.WriteFieldBegin(field);
      {
        oprot.WriteMapBegin(new TMap(TType.String, TType.Struct, Currencies.Count));
        foreach (string _iter2 in Currencies.Keys)
        {
          oprot.WriteString(_iter2);
          Currencies[_iter2].Write(oprot);
        }
        oprot.WriteMapEnd();
      }
      oprot.WriteFieldEnd();
      if (DivisionInfo != null && __isset.divisionInfo) {
        field.Name = "divisionInfo";
        field.Type = TType.Struct;
        field.ID = 7;
        oprot.WriteFieldBegin(field);
        DivisionInfo.Write(oprot);
        oprot.WriteFieldEnd();
      }
      field.Name = "eventPoints";
      field.Type = TType.I32;
      field.ID = 8;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32(EventPoints);
      oprot.WriteFieldEnd();
      field.Name = "handicap";
      field.Type = TType.Double;
      field.ID = 9;
      oprot.WriteFieldBegin(field);
      oprot.WriteDouble(Handicap);
      oprot.WriteFieldEnd();
      if (Notifications != null && __isset.notifications) {
        field.Name = "notifications";
        field.Type = TType.Map;
        field.ID = 10;
        oprot.WriteFieldBegin(field);
        {
          oprot.WriteMapBegin(new TMap(TType.String, TType.Struct, Notifications.Count));
          foreach (string _iter3 in Notifications.Keys)
          {
            oprot.WriteString(_iter3);
            Notifications[_iter3].Write(oprot);
          }
          oprot.WriteMapEnd();
        }
        oprot.WriteFieldEnd();
      }
      if (MissionProgress != null && __isset.missionProgress) {
        field.Name = "missionProgress";
        field.Type = TType.Map;
        field.ID = 11;
        oprot.WriteFieldBegin(field);
        {
          oprot.WriteMapBegin(new TMap(TType.String, TType.Struct, MissionProgress.Count));
          foreach (string _iter4 in MissionProgress.Keys)
          {
            oprot.WriteString(_iter4);
            MissionProgress[_iter4].Write(oprot);
          }
          oprot.WriteMapEnd();
        }
        oprot.WriteFieldEnd();
      }
      field.Name = "missionMasteryLevel";
      field.Type = TType.I32;
      field.ID = 12;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32(MissionMasteryLevel);
      oprot.WriteFieldEnd();
      field.Name = "achievementProgress";
      field.Type = TType.List;
      field.ID = 13;
      oprot.WriteFieldBegin(field);
      {
        oprot.WriteListBegin(new TList(TType.String, AchievementProgress.Count));
        foreach (string _iter5 in AchievementProgress)
        {
          oprot.WriteString(_iter5);
        }
        oprot.WriteListEnd();
      }
      oprot.WriteFieldEnd();
      field.Name = "trackedStats";
      field.Type = TType.Map;
      field.ID = 14;
      oprot.WriteFieldBegin(field);
      {
        oprot.WriteMapBegin(new TMap(TType.String, TType.I32, TrackedStats.Count));
        foreach (string _iter6 in TrackedStats.Keys)
        {
          oprot.WriteString(_iter6);
          oprot.WriteI32(TrackedStats[_iter6]);
        }
        oprot.WriteMapEnd();
      }
      oprot.WriteFieldEnd();
      if (XpCharItems != null && __isset.xpCharItems) {
        field.Name = "xpCharItems";
        field.Type = TType.Map;
        field.ID = 15;
        oprot.WriteFieldBegin(field);
        {
          oprot.WriteMapBegin(new TMap(TType.String, TType.I32, XpCharItems.Count));
          foreach (string _iter7 in XpCharItems.Keys)
          {
            oprot.WriteString(_iter7);
            oprot.WriteI32(XpCharItems[_iter7]);
          }
          oprot.WriteMapEnd();
        }
        oprot.WriteFieldEnd();
      }
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    public override string ToString() {
      StringBuilder __sb = new StringBuilder("Profile(");
      __sb.Append("PlayerId: ");
      __sb.Append(this.PlayerId);
      __sb.Append(",GamerTag: ");
      __sb.Append(this.GamerTag);
      __sb.Append(",RegistrationDate: ");
      __sb.Append(this.RegistrationDate);
      __sb.Append(",Characters: ");
      __sb.Append(this.Characters);
      __sb.Append(",Squad: ");
      __sb.Append(this.Squad);
      __sb.Append(",Currencies: ");
      __sb.Append(this.Currencies);
      __sb.Append(",DivisionInfo: ");
      // DivisionInfo is the only field given an explicit null placeholder; null strings append
      // nothing, and collections show their type name through their own ToString.
      __sb.Append(this.DivisionInfo == null ? "<null>" : this.DivisionInfo.ToString());
      __sb.Append(",EventPoints: ");
      __sb.Append(this.EventPoints);
      __sb.Append(",Handicap: ");
      __sb.Append(this.Handicap);
      __sb.Append(",Notifications: ");
      __sb.Append(this.Notifications);
      __sb.Append(",MissionProgress: ");
      __sb.Append(this.MissionProgress);
      __sb.Append(",MissionMasteryLevel: ");
      __sb.Append(this.MissionMasteryLevel);
      __sb.Append(",AchievementProgress: ");
      __sb.Append(this.AchievementProgress);
      __sb.Append(",TrackedStats: ");
      __sb.Append(this.TrackedStats);
      __sb.Append(",XpCharItems: ");
      __sb.Append(this.XpCharItems);
      __sb.Append(")");
      return __sb.ToString();
    }
  }
}
