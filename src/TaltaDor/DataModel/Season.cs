/*
 * Describes one event season, with a required ID and start and end times plus optional lists and
 * values, serialized with Thrift. It also answers timing questions about the seasons held in
 * Model.Instance.Seasons. Each optional field's setter raises a matching flag in __isset; Write
 * uses those flags, together with non-null checks, to decide what to emit, and Read sets them by
 * assigning through the same properties. Current picks the season whose window contains
 * TimeUtility.ServerTs, and the Seconds helpers turn millisecond timestamps into seconds
 * remaining, clamped at zero.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Thrift;
using Thrift.Protocol;

namespace TaltaDor.DataModel {
  /// <summary>
  /// An event season; its times are server timestamps in milliseconds.
  /// </summary>
  [Serializable]
  public class Season : TAbstractBase, TBase {

    /// <summary>
    /// Required on the wire as field 1. Current compares it with "default" to keep the fallback
    /// season out of the time-window search.
    /// </summary>
    public string SeasonId { get; set; }

    /// <summary>
    /// Inclusive start of the season window in milliseconds; required field 2.
    /// </summary>
    public long StartTime { get; set; }

    /// <summary>
    /// Exclusive end of the window; required field 3.
    /// </summary>
    public long EndTime { get; set; }

    /// <summary>
    /// Each optional field below pairs a backing field with a setter that also raises its __isset
    /// flag. Assigning null still raises the flag, so Write also checks for null.
    /// </summary>
    private List<string> _planetIds;
    public List<string> PlanetIds {
      get {
        return _planetIds;
      }
      set {
        __isset.planetIds = true;
        this._planetIds = value;
      }
    }

    private List<string> _advertisements;
    public List<string> Advertisements {
      get {
        return _advertisements;
      }
      set {
        __isset.advertisements = true;
        this._advertisements = value;
      }
    }

    private List<string> _boostSkins;
    public List<string> BoostSkins {
      get {
        return _boostSkins;
      }
      set {
        __isset.boostSkins = true;
        this._boostSkins = value;
      }
    }

    /// <summary>
    /// Travels as a list of 32-bit integers, each cast to the enum without a range check.
    /// </summary>
    private List<BoostSkinsMessageTypes> _boostSkinsMessageType;
    public List<BoostSkinsMessageTypes> BoostSkinsMessageType {
      get {
        return _boostSkinsMessageType;
      }
      set {
        __isset.boostSkinsMessageType = true;
        this._boostSkinsMessageType = value;
      }
    }

    private string _eventURL;
    public string EventURL {
      get {
        return _eventURL;
      }
      set {
        __isset.eventURL = true;
        this._eventURL = value;
      }
    }

    /// <summary>
    /// A long defaults to 0, so only __isset.promotionTime tells an absent promotion time from one
    /// stored as 0.
    /// </summary>
    private long _promotionTime;
    public long PromotionTime {
      get {
        return _promotionTime;
      }
      set {
        __isset.promotionTime = true;
        this._promotionTime = value;
      }
    }

    /// <summary>
    /// The season whose window [StartTime, EndTime) holds the server time, or else the season
    /// "default".
    /// </summary>
    public static Season Current {
      // Returns the first non-default season met in the map's enumeration whose window holds now,
      // so when windows overlap, the pick follows that order. Example: with now = 5000, season A
      // [1000, 5000) is passed over because EndTime must exceed now, and season B [4000, 9000) is
      // returned. With no match it looks up the key "default", giving null if that key is absent.
      get {
        long now = TimeUtility.ServerTs;
        Season result = null;
        foreach (Season season in Model.Instance.Seasons.Values) {
          if (season.SeasonId != "default" && season.StartTime <= now && season.EndTime > now) {
            return season;
          }
        }
        Model.Instance.Seasons.TryGetValue("default", out result);
        return result;
      }
    }

    /// <summary>
    /// Seconds until the current season ends; 0 when that is past.
    /// </summary>
    public static float SecondsToNext() {
      // Goes through Current, so outside any dated season this counts down to the default season's
      // EndTime.
      return SecondsUntil(Current.EndTime);
    }

    /// <summary>
    /// Seconds until the next season starts; 0 when none is ahead.
    /// </summary>
    public static float SecondsToNextStart() {
      // Finds the smallest StartTime still in the future, with 0 meaning none found yet. Example:
      // with now = 10000 and starts at 40000 and 25000, next becomes 25000, giving 15 seconds.
      // Seasons already under way, the current one included, are ignored.
      long now = TimeUtility.ServerTs;
      long next = 0;
      foreach (Season season in Model.Instance.Seasons.Values) {
        if (season.StartTime > now && (next == 0 || season.StartTime < next)) {
          next = season.StartTime;
        }
      }
      return next == 0 ? 0f : SecondsUntil(next);
    }

    /// <summary>
    /// Seconds until the current season's promotions; 0 when it has none ahead.
    /// </summary>
    public static float SecondsToPromo() {
      Season season = Current;
      // Tests the flag rather than the value, since an unset PromotionTime is 0 and would
      // otherwise just read as past.
      return season.__isset.promotionTime ? SecondsUntil(season.PromotionTime) : 0f;
    }

    // Season times are server timestamps in milliseconds.
    private static float SecondsUntil(long time) {
      // Example: a time of now + 2500 gives 2.5. A time at or before now gives 0 rather than a
      // negative count.
      long left = time - TimeUtility.ServerTs;
      return left > 0 ? left / 1000f : 0f;
    }

    /// <summary>
    /// All flags start false in a new Season, and only the property setters turn them on.
    /// </summary>
    public Isset __isset;
    [Serializable]
    public struct Isset {
      public bool planetIds;
      public bool advertisements;
      public bool boostSkins;
      public bool boostSkinsMessageType;
      public bool eventURL;
      public bool promotionTime;
    }

    public Season() {
    }

    /// <summary>
    /// Only the ID and the two times are tracked as required. The optional fields need no local
    /// flags because their setters raise __isset themselves.
    /// </summary>
    public void Read (TProtocol iprot) {
      bool isset_seasonId = false;
      bool isset_startTime = false;
      bool isset_endTime = false;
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
              SeasonId = iprot.ReadString();
              isset_seasonId = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 2:
            if (field.Type == TType.I64) {
              StartTime = iprot.ReadI64();
              isset_startTime = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 3:
            if (field.Type == TType.I64) {
              EndTime = iprot.ReadI64();
              isset_endTime = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 4:
            if (field.Type == TType.List) {
              {
                // A fresh list replaces any earlier one, so a repeated field keeps only the last
                // list. Elements are read up to the count the list header gives.
                PlanetIds = new List<string>();
                TList _list0 = iprot.ReadListBegin();
                for( int _i1 = 0; _i1 < _list0.Count; ++_i1)
                {
                  string _elem2 = null;
                  _elem2 = iprot.ReadString();
                  PlanetIds.Add(_elem2);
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
                Advertisements = new List<string>();
                TList _list3 = iprot.ReadListBegin();
                for( int _i4 = 0; _i4 < _list3.Count; ++_i4)
                {
                  string _elem5 = null;
                  _elem5 = iprot.ReadString();
                  Advertisements.Add(_elem5);
                }
                iprot.ReadListEnd();
              }
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 6:
            if (field.Type == TType.List) {
              {
                BoostSkins = new List<string>();
                TList _list6 = iprot.ReadListBegin();
                for( int _i7 = 0; _i7 < _list6.Count; ++_i7)
                {
                  string _elem8 = null;
                  _elem8 = iprot.ReadString();
                  BoostSkins.Add(_elem8);
                }
                iprot.ReadListEnd();
              }
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 7:
            if (field.Type == TType.List) {
              {
                BoostSkinsMessageType = new List<BoostSkinsMessageTypes>();
                TList _list9 = iprot.ReadListBegin();
                for( int _i10 = 0; _i10 < _list9.Count; ++_i10)
                {
                  BoostSkinsMessageTypes _elem11 = (BoostSkinsMessageTypes)0;
                  _elem11 = (BoostSkinsMessageTypes)iprot.ReadI32();
                  BoostSkinsMessageType.Add(_elem11);
                }
                iprot.ReadListEnd();
              }
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 8:
            // EventURL and PromotionTime are optional: reading them only raises __isset through
            // the setters, and their absence is not an error.
            if (field.Type == TType.String) {
              EventURL = iprot.ReadString();
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 9:
            if (field.Type == TType.I64) {
              PromotionTime = iprot.ReadI64();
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
      // A missing required field throws after the whole struct has been read, and fields assigned
      // so far stay on the instance.
      if (!isset_seasonId)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_startTime)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_endTime)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
    }

    /// <summary>
    /// Always writes the three required fields, and writes each optional one only when it is
    /// flagged, in ID order with one reused TField. A season read from a stream therefore writes
    /// back the same set of fields.
    /// </summary>
    public void Write(TProtocol oprot) {
      TStruct struc = new TStruct("Season");
      oprot.WriteStructBegin(struc);
      TField field = new TField();
      field.Name = "seasonId";
      field.Type = TType.String;
      field.ID = 1;
      oprot.WriteFieldBegin(field);
      oprot.WriteString(SeasonId);
      oprot.WriteFieldEnd();
      field.Name = "startTime";
      field.Type = TType.I64;
      field.ID = 2;
      oprot.WriteFieldBegin(field);
      oprot.WriteI64(StartTime);
      oprot.WriteFieldEnd();
      field.Name = "endTime";
      field.Type = TType.I64;
      field.ID = 3;
      oprot.WriteFieldBegin(field);
      oprot.WriteI64(EndTime);
      oprot.WriteFieldEnd();
      if (PlanetIds != null && __isset.planetIds) {
        field.Name = "planetIds";
        field.Type = TType.List;
        field.ID = 4;
        oprot.WriteFieldBegin(field);
        {
          oprot.WriteListBegin(new TList(TType.String, PlanetIds.Count));
          foreach (string _iter0 in PlanetIds)
          {
            oprot.WriteString(_iter0);
          }
          oprot.WriteListEnd();
        }
        oprot.WriteFieldEnd();
      }
      if (Advertisements != null && __isset.advertisements) {
        field.Name = "advertisements";
        field.Type = TType.List;
        field.ID = 5;
        oprot.WriteFieldBegin(field);
        {
          oprot.WriteListBegin(new TList(TType.String, Advertisements.Count));
          foreach (string _iter1 in Advertisements)
          {
            oprot.WriteString(_iter1);
          }
          oprot.WriteListEnd();
        }
        oprot.WriteFieldEnd();
      }
      if (BoostSkins != null && __isset.boostSkins) {
        field.Name = "boostSkins";
        field.Type = TType.List;
        field.ID = 6;
        oprot.WriteFieldBegin(field);
        {
          oprot.WriteListBegin(new TList(TType.String, BoostSkins.Count));
          foreach (string _iter2 in BoostSkins)
          {
            oprot.WriteString(_iter2);
          }
          oprot.WriteListEnd();
        }
        oprot.WriteFieldEnd();
      }
      if (BoostSkinsMessageType != null && __isset.boostSkinsMessageType) {
        field.Name = "boostSkinsMessageType";
        field.Type = TType.List;
        field.ID = 7;
        oprot.WriteFieldBegin(field);
        {
          oprot.WriteListBegin(new TList(TType.I32, BoostSkinsMessageType.Count));
          foreach (BoostSkinsMessageTypes _iter3 in BoostSkinsMessageType)
          {
            oprot.WriteI32((int)_iter3);
          }
          oprot.WriteListEnd();
        }
        oprot.WriteFieldEnd();
      }
      if (EventURL != null && __isset.eventURL) {
        field.Name = "eventURL";
        field.Type = TType.String;
        field.ID = 8;
        oprot.WriteFieldBegin(field);
        oprot.WriteString(EventURL);
        oprot.WriteFieldEnd();
      }
      // There is no null check here because a long cannot be null; the flag alone decides.
      if (__isset.promotionTime) {
        field.Name = "promotionTime";
        field.Type = TType.I64;
        field.ID = 9;
        oprot.WriteFieldBegin(field);
        oprot.WriteI64(PromotionTime);
        oprot.WriteFieldEnd();
      }
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    /// <summary>
    /// Null strings and lists add nothing. The times appear as raw millisecond numbers, and
    /// PromotionTime prints as 0 even when unset.
    /// </summary>
    public override string ToString() {
      StringBuilder __sb = new StringBuilder("Season(");
      __sb.Append("SeasonId: ");
      __sb.Append(this.SeasonId);
      __sb.Append(",StartTime: ");
      __sb.Append(this.StartTime);
      __sb.Append(",EndTime: ");
      __sb.Append(this.EndTime);
      __sb.Append(",PlanetIds: ");
      __sb.Append(this.PlanetIds);
      __sb.Append(",Advertisements: ");
      __sb.Append(this.Advertisements);
      __sb.Append(",BoostSkins: ");
      __sb.Append(this.BoostSkins);
      __sb.Append(",BoostSkinsMessageType: ");
      __sb.Append(this.BoostSkinsMessageType);
      __sb.Append(",EventURL: ");
      __sb.Append(this.EventURL);
      __sb.Append(",PromotionTime: ");
      __sb.Append(this.PromotionTime);
      __sb.Append(")");
      return __sb.ToString();
    }
  }
}
