/*
 * Describes a matchmaking outcome as a Thrift struct with one required field, Success, and
 * thirteen optional ones. Each optional property's setter sets a matching flag in __isset. Write
 * sends an optional field only when that flag is set and, for strings, lists and maps, when the
 * value is also non-null. Read assigns through those same setters, so every optional field it
 * decodes is marked and will be written again on re-serialization. Squads nests a list of
 * CharacterState structs under each long key, and each one is read and written through
 * CharacterState's own Read and Write.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Thrift;
using Thrift.Protocol;
using TaltaDor.Profile;

namespace TaltaDor.Matchmaking {
  [Serializable]
  public class MatchResult : TAbstractBase, TBase {

    /// <summary>
    /// Required, so this is a plain auto-property with no flag: Write always sends it and Read
    /// fails without it.
    /// </summary>
    public bool Success { get; set; }

    private long _gameId;
    /// <summary>
    /// Assigning through this property, even the value 0, marks GameId for Write. Assigning _gameId
    /// directly would leave the flag false.
    /// </summary>
    public long GameId {
      get {
        return _gameId;
      }
      set {
        __isset.gameId = true;
        this._gameId = value;
      }
    }

    private string _token;
    /// <summary>
    /// Write needs both the flag and a non-null value. Assigning null sets the flag, yet the field
    /// is still omitted.
    /// </summary>
    public string Token {
      get {
        return _token;
      }
      set {
        __isset.token = true;
        this._token = value;
      }
    }

    private string _serverAddress;
    /// <summary>
    /// Set through this property, like Token, and written only when non-null and flagged.
    /// </summary>
    public string ServerAddress {
      get {
        return _serverAddress;
      }
      set {
        __isset.serverAddress = true;
        this._serverAddress = value;
      }
    }

    private string _missionId;
    public string MissionId {
      get {
        return _missionId;
      }
      set {
        __isset.missionId = true;
        this._missionId = value;
      }
    }

    private int _missionLevel;
    /// <summary>
    /// A value-type field, so only its flag decides whether Write sends it. Setting MissionLevel =
    /// 0 still sends 0.
    /// </summary>
    public int MissionLevel {
      get {
        return _missionLevel;
      }
      set {
        __isset.missionLevel = true;
        this._missionLevel = value;
      }
    }

    private int _bucketLevel;
    public int BucketLevel {
      get {
        return _bucketLevel;
      }
      set {
        __isset.bucketLevel = true;
        this._bucketLevel = value;
      }
    }

    private int _groupLevelMin;
    public int GroupLevelMin {
      get {
        return _groupLevelMin;
      }
      set {
        __isset.groupLevelMin = true;
        this._groupLevelMin = value;
      }
    }

    private int _groupLevelMax;
    public int GroupLevelMax {
      get {
        return _groupLevelMax;
      }
      set {
        __isset.groupLevelMax = true;
        this._groupLevelMax = value;
      }
    }

    private double _groupLevelAvg;
    /// <summary>
    /// Sent as a Thrift Double, field 10, when flagged.
    /// </summary>
    public double GroupLevelAvg {
      get {
        return _groupLevelAvg;
      }
      set {
        __isset.groupLevelAvg = true;
        this._groupLevelAvg = value;
      }
    }

    private List<long> _players;
    /// <summary>
    /// Assigning an empty list sets the flag, and Write then emits a list header with count 0.
    /// Adding items to the list later does not touch the flag.
    /// </summary>
    public List<long> Players {
      get {
        return _players;
      }
      set {
        __isset.players = true;
        this._players = value;
      }
    }

    private Dictionary<long, List<CharacterState>> _squads;
    /// <summary>
    /// Maps each long key to its list of CharacterState. Only assigning a new dictionary through
    /// this setter marks the field. Changing the existing dictionary's contents does not.
    /// </summary>
    public Dictionary<long, List<CharacterState>> Squads {
      get {
        return _squads;
      }
      set {
        __isset.squads = true;
        this._squads = value;
      }
    }

    private Dictionary<long, string> _names;
    /// <summary>
    /// Maps each long key to a string and follows the same flag rule as Squads.
    /// </summary>
    public Dictionary<long, string> Names {
      get {
        return _names;
      }
      set {
        __isset.names = true;
        this._names = value;
      }
    }

    private int _stars;
    /// <summary>
    /// Sent as I32 field 14 only after it has been assigned through this setter.
    /// </summary>
    public int Stars {
      get {
        return _stars;
      }
      set {
        __isset.stars = true;
        this._stars = value;
      }
    }

    /// <summary>
    /// A struct field, so a new MatchResult starts with every flag false, and Write then emits only
    /// success. Only the setters set these flags. To drop a field from Write, clear its flag on
    /// __isset directly.
    /// </summary>
    public Isset __isset;
    [Serializable]
    public struct Isset {
      public bool gameId;
      public bool token;
      public bool serverAddress;
      public bool missionId;
      public bool missionLevel;
      public bool bucketLevel;
      public bool groupLevelMin;
      public bool groupLevelMax;
      public bool groupLevelAvg;
      public bool players;
      public bool squads;
      public bool names;
      public bool stars;
    }

    public MatchResult() {
    }

    /// <summary>
    /// Success has no __isset entry, so it is tracked by the local isset_success. Optional fields
    /// are recorded through their setters as each one is decoded.
    /// </summary>
    public void Read (TProtocol iprot) {
      bool isset_success = false;
      TField field;
      iprot.ReadStructBegin();
      while (true) {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) {
          break;
        }
        switch (field.ID) {
          case 1:
            if (field.Type == TType.Bool) {
              Success = iprot.ReadBool();
              isset_success = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 2:
            if (field.Type == TType.I64) {
              // Assigning through the property marks gameId in __isset as a side effect of reading
              // it.
              GameId = iprot.ReadI64();
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 3:
            if (field.Type == TType.String) {
              Token = iprot.ReadString();
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 4:
            if (field.Type == TType.String) {
              ServerAddress = iprot.ReadString();
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 5:
            if (field.Type == TType.String) {
              MissionId = iprot.ReadString();
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 6:
            if (field.Type == TType.I32) {
              MissionLevel = iprot.ReadI32();
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 7:
            if (field.Type == TType.I32) {
              BucketLevel = iprot.ReadI32();
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 8:
            if (field.Type == TType.I32) {
              GroupLevelMin = iprot.ReadI32();
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 9:
            if (field.Type == TType.I32) {
              GroupLevelMax = iprot.ReadI32();
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 10:
            if (field.Type == TType.Double) {
              GroupLevelAvg = iprot.ReadDouble();
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 11:
            if (field.Type == TType.List) {
              {
                // Rebuilt from the header count. A count of 3 reads three I64 values in order.
                Players = new List<long>();
                TList _list0 = iprot.ReadListBegin();
                for( int _i1 = 0; _i1 < _list0.Count; ++_i1)
                {
                  long _elem2 = 0;
                  _elem2 = iprot.ReadI64();
                  Players.Add(_elem2);
                }
                iprot.ReadListEnd();
              }
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 12:
            if (field.Type == TType.Map) {
              {
                // Each entry is decoded as a key, a nested list header, that many CharacterState
                // structs, and a list end. This matches the order in which Write produces them.
                Squads = new Dictionary<long, List<CharacterState>>();
                TMap _map3 = iprot.ReadMapBegin();
                for( int _i4 = 0; _i4 < _map3.Count; ++_i4)
                {
                  long _key5;
                  List<CharacterState> _val6;
                  _key5 = iprot.ReadI64();
                  {
                    _val6 = new List<CharacterState>();
                    TList _list7 = iprot.ReadListBegin();
                    for( int _i8 = 0; _i8 < _list7.Count; ++_i8)
                    {
                      CharacterState _elem9 = new CharacterState();
                      _elem9 = new CharacterState();
                      _elem9.Read(iprot);
                      _val6.Add(_elem9);
                    }
                    iprot.ReadListEnd();
                  }
                  // The indexer means a duplicate key overwrites the earlier squad instead of
                  // throwing, as Add would.
                  Squads[_key5] = _val6;
                }
                iprot.ReadMapEnd();
              }
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 13:
            if (field.Type == TType.Map) {
              {
                Names = new Dictionary<long, string>();
                TMap _map10 = iprot.ReadMapBegin();
                for( int _i11 = 0; _i11 < _map10.Count; ++_i11)
                {
                  long _key12;
                  string _val13;
                  _key12 = iprot.ReadI64();
                  _val13 = iprot.ReadString();
                  // A duplicate key likewise keeps the last name read for it.
                  Names[_key12] = _val13;
                }
                iprot.ReadMapEnd();
              }
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 14:
            if (field.Type == TType.I32) {
              Stars = iprot.ReadI32();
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
      // Only Success is enforced. A payload holding just field 1 decodes with every other property
      // at its default and every flag false.
      if (!isset_success)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
    }

    /// <summary>
    /// Writes success first, then each optional field in id order 2 to 14 that passes its guard.
    /// The one TField object is relabelled before each header.
    /// </summary>
    public void Write(TProtocol oprot) {
      TStruct struc = new TStruct("MatchResult");
      oprot.WriteStructBegin(struc);
      TField field = new TField();
      field.Name = "success";
      field.Type = TType.Bool;
      field.ID = 1;
      oprot.WriteFieldBegin(field);
      oprot.WriteBool(Success);
      oprot.WriteFieldEnd();
      // A long has no null to test, so the flag alone decides. GameId 0 set through the property
      // is still sent.
      if (__isset.gameId) {
        field.Name = "gameId";
        field.Type = TType.I64;
        field.ID = 2;
        oprot.WriteFieldBegin(field);
        oprot.WriteI64(GameId);
        oprot.WriteFieldEnd();
      }
      // Both conditions must hold. A flagged null Token is silently left out rather than written.
      if (Token != null && __isset.token) {
        field.Name = "token";
        field.Type = TType.String;
        field.ID = 3;
        oprot.WriteFieldBegin(field);
        oprot.WriteString(Token);
        oprot.WriteFieldEnd();
      }
      if (ServerAddress != null && __isset.serverAddress) {
        field.Name = "serverAddress";
        field.Type = TType.String;
        field.ID = 4;
        oprot.WriteFieldBegin(field);
        oprot.WriteString(ServerAddress);
        oprot.WriteFieldEnd();
      }
      if (MissionId != null && __isset.missionId) {
        field.Name = "missionId";
        field.Type = TType.String;
        field.ID = 5;
        oprot.WriteFieldBegin(field);
        oprot.WriteString(MissionId);
        oprot.WriteFieldEnd();
      }
      if (__isset.missionLevel) {
        field.Name = "missionLevel";
        field.Type = TType.I32;
        field.ID = 6;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32(MissionLevel);
        oprot.WriteFieldEnd();
      }
      if (__isset.bucketLevel) {
        field.Name = "bucketLevel";
        field.Type = TType.I32;
        field.ID = 7;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32(BucketLevel);
        oprot.WriteFieldEnd();
      }
      if (__isset.groupLevelMin) {
        field.Name = "groupLevelMin";
        field.Type = TType.I32;
        field.ID = 8;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32(GroupLevelMin);
        oprot.WriteFieldEnd();
      }
      if (__isset.groupLevelMax) {
        field.Name = "groupLevelMax";
        field.Type = TType.I32;
        field.ID = 9;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32(GroupLevelMax);
        oprot.WriteFieldEnd();
      }
      if (__isset.groupLevelAvg) {
        field.Name = "groupLevelAvg";
        field.Type = TType.Double;
        field.ID = 10;
        oprot.WriteFieldBegin(field);
        oprot.WriteDouble(GroupLevelAvg);
        oprot.WriteFieldEnd();
      }
      // A non-null, flagged Players list is written with an I64 element header and its count, then
      // each id.
      if (Players != null && __isset.players) {
        field.Name = "players";
        field.Type = TType.List;
        field.ID = 11;
        oprot.WriteFieldBegin(field);
        {
          oprot.WriteListBegin(new TList(TType.I64, Players.Count));
          foreach (long _iter0 in Players)
          {
            oprot.WriteI64(_iter0);
          }
          oprot.WriteListEnd();
        }
        oprot.WriteFieldEnd();
      }
      if (Squads != null && __isset.squads) {
        field.Name = "squads";
        field.Type = TType.Map;
        field.ID = 12;
        oprot.WriteFieldBegin(field);
        {
          // The map header declares I64 keys, List values and the entry count. Each value then
          // gets its own list header with Struct elements and its own count.
          oprot.WriteMapBegin(new TMap(TType.I64, TType.List, Squads.Count));
          // Keys are visited in the dictionary's enumeration order, and each value is looked up
          // again. For two keys with squads of 3 and 2, this writes a key and 3 structs, then a
          // key and 2 structs.
          foreach (long _iter1 in Squads.Keys)
          {
            oprot.WriteI64(_iter1);
            {
              oprot.WriteListBegin(new TList(TType.Struct, Squads[_iter1].Count));
              foreach (CharacterState _iter2 in Squads[_iter1])
              {
                _iter2.Write(oprot);
              }
              oprot.WriteListEnd();
            }
          }
          oprot.WriteMapEnd();
        }
        oprot.WriteFieldEnd();
      }
      if (Names != null && __isset.names) {
        field.Name = "names";
        field.Type = TType.Map;
        field.ID = 13;
        oprot.WriteFieldBegin(field);
        {
          // The header declares I64 keys, String values and Names.Count. Each entry is then
          // written as key followed by name.
          oprot.WriteMapBegin(new TMap(TType.I64, TType.String, Names.Count));
          foreach (long _iter3 in Names.Keys)
          {
            oprot.WriteI64(_iter3);
            oprot.WriteString(Names[_iter3]);
          }
          oprot.WriteMapEnd();
        }
        oprot.WriteFieldEnd();
      }
      if (__isset.stars) {
        field.Name = "stars";
        field.Type = TType.I32;
        field.ID = 14;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32(Stars);
        oprot.WriteFieldEnd();
      }
      // The stop marker ends the field list no matter how many optional fields were sent. Read
      // relies on it to exit.
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    /// <summary>
    /// Prints every property regardless of its flag, so unset optional fields show their defaults.
    /// Collections are printed by Append(object) as type names, not as their contents.
    /// </summary>
    public override string ToString() {
      StringBuilder __sb = new StringBuilder("MatchResult(");
      __sb.Append("Success: ");
      __sb.Append(this.Success);
      __sb.Append(",GameId: ");
      __sb.Append(this.GameId);
      __sb.Append(",Token: ");
      __sb.Append(this.Token);
      __sb.Append(",ServerAddress: ");
      __sb.Append(this.ServerAddress);
      __sb.Append(",MissionId: ");
      __sb.Append(this.MissionId);
      __sb.Append(",MissionLevel: ");
      __sb.Append(this.MissionLevel);
      __sb.Append(",BucketLevel: ");
      __sb.Append(this.BucketLevel);
      __sb.Append(",GroupLevelMin: ");
      __sb.Append(this.GroupLevelMin);
      __sb.Append(",GroupLevelMax: ");
      __sb.Append(this.GroupLevelMax);
      __sb.Append(",GroupLevelAvg: ");
      __sb.Append(this.GroupLevelAvg);
      __sb.Append(",Players: ");
      __sb.Append(this.Players);
      __sb.Append(",Squads: ");
      __sb.Append(this.Squads);
      __sb.Append(",Names: ");
      __sb.Append(this.Names);
      __sb.Append(",Stars: ");
      __sb.Append(this.Stars);
      __sb.Append(")");
      return __sb.ToString();
    }
  }
}
