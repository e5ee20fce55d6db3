/*
 * Describes one player as a Thrift struct of six required fields: a 64-bit id, a gamer tag and
 * four lists holding squad members, active skin ids, experience values and maximum skin rarities.
 * Read rebuilds each list from scratch when its field arrives as a List, taking the element count
 * from the list header and then reading that many elements, and throws INVALID_DATA once the
 * struct ends if any field was missing or had the wrong wire type. Write emits all six in id
 * order, each list prefixed by its element type and count. Rarity values travel as 32-bit ints in
 * both directions.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Thrift;
using Thrift.Protocol;
using TaltaDor.DataModel;

namespace TaltaDor.Profile {
  [Serializable]
  public class PlayerDetails : TAbstractBase, TBase {

    public long PlayerId { get; set; }

    public string GamerTag { get; set; }

    public List<string> Squad { get; set; }

    public List<string> ActiveSkinIds { get; set; }

    public List<int> Experience { get; set; }

    public List<Rarity> MaxSkinRarities { get; set; }

    public PlayerDetails() {
    }

    /// <summary>
    /// Presence is tracked only for this call; the object itself keeps no record of which fields
    /// arrived.
    /// </summary>
    public void Read (TProtocol iprot) {
      bool isset_playerId = false;
      bool isset_gamerTag = false;
      bool isset_squad = false;
      bool isset_activeSkinIds = false;
      bool isset_experience = false;
      bool isset_maxSkinRarities = false;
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
              isset_gamerTag = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 3:
            // A field of another wire type, such as a Set, is skipped whole and leaves Squad as it
            // was, and the missing flag then makes Read throw; only the declared List type counts.
            if (field.Type == TType.List) {
              {
                // A fresh list replaces any earlier one, so reading twice into one object doesn't
                // append; a header count of 3 makes the loop read exactly three strings, and a
                // count of 0 gives an empty, non-null list that still counts as present.
                Squad = new List<string>();
                TList _list0 = iprot.ReadListBegin();
                for( int _i1 = 0; _i1 < _list0.Count; ++_i1)
                {
                  string _elem2 = null;
                  _elem2 = iprot.ReadString();
                  Squad.Add(_elem2);
                }
                iprot.ReadListEnd();
              }
              isset_squad = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 4:
            if (field.Type == TType.List) {
              {
                ActiveSkinIds = new List<string>();
                TList _list3 = iprot.ReadListBegin();
                for( int _i4 = 0; _i4 < _list3.Count; ++_i4)
                {
                  string _elem5 = null;
                  _elem5 = iprot.ReadString();
                  ActiveSkinIds.Add(_elem5);
                }
                iprot.ReadListEnd();
              }
              isset_activeSkinIds = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 5:
            if (field.Type == TType.List) {
              {
                Experience = new List<int>();
                TList _list6 = iprot.ReadListBegin();
                for( int _i7 = 0; _i7 < _list6.Count; ++_i7)
                {
                  int _elem8 = 0;
                  _elem8 = iprot.ReadI32();
                  Experience.Add(_elem8);
                }
                iprot.ReadListEnd();
              }
              isset_experience = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 6:
            if (field.Type == TType.List) {
              {
                MaxSkinRarities = new List<Rarity>();
                TList _list9 = iprot.ReadListBegin();
                for( int _i10 = 0; _i10 < _list9.Count; ++_i10)
                {
                  Rarity _elem11 = (Rarity)0;
                  // The cast from the wire int to Rarity is unchecked, so a number with no named
                  // Rarity member is stored as is rather than rejected; the 0 only fills the
                  // variable before the read.
                  _elem11 = (Rarity)iprot.ReadI32();
                  MaxSkinRarities.Add(_elem11);
                }
                iprot.ReadListEnd();
              }
              isset_maxSkinRarities = true;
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
      // These run after ReadStructEnd in id order; the first missing field throws, and lists
      // already rebuilt stay on the object.
      if (!isset_playerId)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_gamerTag)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_squad)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_activeSkinIds)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_experience)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_maxSkinRarities)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
    }

    /// <summary>
    /// All four lists must be non-null here, since each list header reads its Count; an empty list
    /// is written as a header with count 0 and no elements.
    /// </summary>
    public void Write(TProtocol oprot) {
      TStruct struc = new TStruct("PlayerDetails");
      oprot.WriteStructBegin(struc);
      TField field = new TField();
      field.Name = "playerId";
      field.Type = TType.I64;
      field.ID = 1;
      oprot.WriteFieldBegin(field);
      oprot.WriteI64(PlayerId);
      oprot.WriteFieldEnd();
      field.Name = "gamerTag";
      field.Type = TType.String;
      field.ID = 2;
      oprot.WriteFieldBegin(field);
      oprot.WriteString(GamerTag);
      oprot.WriteFieldEnd();
      field.Name = "squad";
      field.Type = TType.List;
      field.ID = 3;
      oprot.WriteFieldBegin(field);
      {
        // The header records String and Squad.Count, and a reader loops exactly that many times,
        // so the foreach must write one string per element.
        oprot.WriteListBegin(new TList(TType.String, Squad.Count));
        foreach (string _iter0 in Squad)
        {
          oprot.WriteString(_iter0);
        }
        oprot.WriteListEnd();
      }
      oprot.WriteFieldEnd();
      field.Name = "activeSkinIds";
      field.Type = TType.List;
      field.ID = 4;
      oprot.WriteFieldBegin(field);
      {
        oprot.WriteListBegin(new TList(TType.String, ActiveSkinIds.Count));
        foreach (string _iter1 in ActiveSkinIds)
        {
          oprot.WriteString(_iter1);
        }
        oprot.WriteListEnd();
      }
      oprot.WriteFieldEnd();
      field.Name = "experience";
      field.Type = TType.List;
      field.ID = 5;
      oprot.WriteFieldBegin(field);
      {
        oprot.WriteListBegin(new TList(TType.I32, Experience.Count));
        foreach (int _iter2 in Experience)
        {
          oprot.WriteI32(_iter2);
        }
        oprot.WriteListEnd();
      }
      oprot.WriteFieldEnd();
      field.Name = "maxSkinRarities";
      field.Type = TType.List;
      field.ID = 6;
      oprot.WriteFieldBegin(field);
      {
        oprot.WriteListBegin(new TList(TType.I32, MaxSkinRarities.Count));
        foreach (Rarity _iter3 in MaxSkinRarities)
        {
          // Each Rarity is written as its underlying int, mirroring the cast in Read, so enum
          // members must keep their numbers for stored data to read back the same.
          oprot.WriteI32((int)_iter3);
        }
        oprot.WriteListEnd();
      }
      oprot.WriteFieldEnd();
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    /// <summary>
    /// Lists are appended through their own ToString, which for List&lt;T&gt; gives the type name
    /// rather than the elements.
    /// </summary>
    public override string ToString() {
      StringBuilder __sb = new StringBuilder("PlayerDetails(");
      __sb.Append("PlayerId: ");
      __sb.Append(this.PlayerId);
      __sb.Append(",GamerTag: ");
      __sb.Append(this.GamerTag);
      __sb.Append(",Squad: ");
      __sb.Append(this.Squad);
      __sb.Append(",ActiveSkinIds: ");
      __sb.Append(this.ActiveSkinIds);
      __sb.Append(",Experience: ");
      __sb.Append(this.Experience);
      __sb.Append(",MaxSkinRarities: ");
      __sb.Append(this.MaxSkinRarities);
      __sb.Append(")");
      return __sb.ToString();
    }
  }
}
