/*
 * Describes how an offer is presented, as four required strings (ids 1 to 4), a required string
 * list Skins (id 5) and two optional maps. The maps are SkinsAndSkills, from a string to a list of
 * strings (id 6), and OtherText, from string to string (id 7). Read decodes each field by id and
 * type, skips unknown or mismatched fields, and after the Stop marker throws INVALID_DATA if any
 * of the five required fields is missing. The map setters mark __isset, Read assigns through those
 * setters, and Write sends a map only when it is both marked and non-null. Required fields are
 * always written, in id order.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Thrift;
using Thrift.Protocol;

namespace TaltaDor.Gacha {
  [Serializable]
  public class GeneralOfferDisplay : TAbstractBase, TBase {

    public string GachaId { get; set; }

    public string PrefabAsset { get; set; }

    public string Title { get; set; }

    public string Description { get; set; }

    /// <summary>
    /// Skins is required even though it has no Isset flag. Write reads Skins.Count directly, so it
    /// must be non-null, while an empty list is sent as a zero-length list.
    /// </summary>
    public List<string> Skins { get; set; }

    /// <summary>
    /// Any assignment sets __isset.skinsAndSkills, including null, so Write checks both the flag
    /// and the reference.
    /// </summary>
    private Dictionary<string, List<string>> _skinsAndSkills;
    public Dictionary<string, List<string>> SkinsAndSkills {
      get {
        return _skinsAndSkills;
      }
      set {
        __isset.skinsAndSkills = true;
        this._skinsAndSkills = value;
      }
    }

    private Dictionary<string, string> _otherText;
    public Dictionary<string, string> OtherText {
      get {
        return _otherText;
      }
      set {
        __isset.otherText = true;
        this._otherText = value;
      }
    }

    /// <summary>
    /// Only the two optional maps are tracked here. Presence of the required fields is checked in
    /// Read's locals and never stored.
    /// </summary>
    public Isset __isset;
    [Serializable]
    public struct Isset {
      public bool skinsAndSkills;
      public bool otherText;
    }

    public GeneralOfferDisplay() {
    }

    public void Read (TProtocol iprot) {
      // There is one local per required field, and they start false on every call, so each Read
      // validates only what this stream carried.
      bool isset_gachaId = false;
      bool isset_prefabAsset = false;
      bool isset_title = false;
      bool isset_description = false;
      bool isset_skins = false;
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
              GachaId = iprot.ReadString();
              isset_gachaId = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 2:
            if (field.Type == TType.String) {
              PrefabAsset = iprot.ReadString();
              isset_prefabAsset = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 3:
            if (field.Type == TType.String) {
              Title = iprot.ReadString();
              isset_title = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 4:
            if (field.Type == TType.String) {
              Description = iprot.ReadString();
              isset_description = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 5:
            if (field.Type == TType.List) {
              {
                // A fresh list replaces any earlier one, and for a header count of 2 the loop
                // reads exactly two strings.
                Skins = new List<string>();
                TList _list0 = iprot.ReadListBegin();
                for( int _i1 = 0; _i1 < _list0.Count; ++_i1)
                {
                  string _elem2 = null;
                  _elem2 = iprot.ReadString();
                  Skins.Add(_elem2);
                }
                iprot.ReadListEnd();
              }
              // The flag is set once the list header matched, even for a zero-length list, so an
              // empty Skins list satisfies the required check.
              isset_skins = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 6:
            if (field.Type == TType.Map) {
              {
                // Each entry is a string key followed by a nested list of strings. The inner loop
                // runs to the count in the inner list header, independent of the outer map count.
                SkinsAndSkills = new Dictionary<string, List<string>>();
                TMap _map3 = iprot.ReadMapBegin();
                for( int _i4 = 0; _i4 < _map3.Count; ++_i4)
                {
                  string _key5;
                  List<string> _val6;
                  _key5 = iprot.ReadString();
                  {
                    _val6 = new List<string>();
                    TList _list7 = iprot.ReadListBegin();
                    for( int _i8 = 0; _i8 < _list7.Count; ++_i8)
                    {
                      string _elem9 = null;
                      _elem9 = iprot.ReadString();
                      _val6.Add(_elem9);
                    }
                    iprot.ReadListEnd();
                  }
                  // Assigning through the indexer means a key repeated on the wire keeps its last
                  // list: entries ("a",[x]) then ("a",[y,z]) leave SkinsAndSkills["a"] as [y,z].
                  SkinsAndSkills[_key5] = _val6;
                }
                iprot.ReadMapEnd();
              }
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 7:
            if (field.Type == TType.Map) {
              {
                // This has the same shape as field 6 but with plain string values, and duplicate
                // keys again keep the last value.
                OtherText = new Dictionary<string, string>();
                TMap _map10 = iprot.ReadMapBegin();
                for( int _i11 = 0; _i11 < _map10.Count; ++_i11)
                {
                  string _key12;
                  string _val13;
                  _key12 = iprot.ReadString();
                  _val13 = iprot.ReadString();
                  OtherText[_key12] = _val13;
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
      // Absence of field 6 or 7 is never an error. Those properties simply keep whatever they held
      // before Read.
      if (!isset_gachaId)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_prefabAsset)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_title)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_description)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_skins)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
    }

    public void Write(TProtocol oprot) {
      TStruct struc = new TStruct("GeneralOfferDisplay");
      oprot.WriteStructBegin(struc);
      TField field = new TField();
      field.Name = "gachaId";
      field.Type = TType.String;
      field.ID = 1;
      oprot.WriteFieldBegin(field);
      oprot.WriteString(GachaId);
      oprot.WriteFieldEnd();
      field.Name = "prefabAsset";
      field.Type = TType.String;
      field.ID = 2;
      oprot.WriteFieldBegin(field);
      oprot.WriteString(PrefabAsset);
      oprot.WriteFieldEnd();
      field.Name = "title";
      field.Type = TType.String;
      field.ID = 3;
      oprot.WriteFieldBegin(field);
      oprot.WriteString(Title);
      oprot.WriteFieldEnd();
      field.Name = "description";
      field.Type = TType.String;
      field.ID = 4;
      oprot.WriteFieldBegin(field);
      oprot.WriteString(Description);
      oprot.WriteFieldEnd();
      field.Name = "skins";
      field.Type = TType.List;
      field.ID = 5;
      oprot.WriteFieldBegin(field);
      {
        // The element type is declared as String and the count is taken from the list, so a Skins
        // of ["red","blue"] is written as a header of 2 followed by both strings.
        oprot.WriteListBegin(new TList(TType.String, Skins.Count));
        foreach (string _iter0 in Skins)
        {
          oprot.WriteString(_iter0);
        }
        oprot.WriteListEnd();
      }
      oprot.WriteFieldEnd();
      if (SkinsAndSkills != null && __isset.skinsAndSkills) {
        field.Name = "skinsAndSkills";
        field.Type = TType.Map;
        field.ID = 6;
        oprot.WriteFieldBegin(field);
        {
          // The map header declares string keys and list values, and each value list then gets its
          // own header with its own count, so a null inner list throws on Count.
          oprot.WriteMapBegin(new TMap(TType.String, TType.List, SkinsAndSkills.Count));
          // Keys go out in the dictionary's enumeration order, each key written before its list.
          foreach (string _iter1 in SkinsAndSkills.Keys)
          {
            oprot.WriteString(_iter1);
            {
              oprot.WriteListBegin(new TList(TType.String, SkinsAndSkills[_iter1].Count));
              foreach (string _iter2 in SkinsAndSkills[_iter1])
              {
                oprot.WriteString(_iter2);
              }
              oprot.WriteListEnd();
            }
          }
          oprot.WriteMapEnd();
        }
        oprot.WriteFieldEnd();
      }
      // As with field 6, an OtherText that was never assigned, or was assigned null, is left out
      // of the struct.
      if (OtherText != null && __isset.otherText) {
        field.Name = "otherText";
        field.Type = TType.Map;
        field.ID = 7;
        oprot.WriteFieldBegin(field);
        {
          oprot.WriteMapBegin(new TMap(TType.String, TType.String, OtherText.Count));
          foreach (string _iter3 in OtherText.Keys)
          {
            oprot.WriteString(_iter3);
            oprot.WriteString(OtherText[_iter3]);
          }
          oprot.WriteMapEnd();
        }
        oprot.WriteFieldEnd();
      }
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    public override string ToString() {
      StringBuilder __sb = new StringBuilder("GeneralOfferDisplay(");
      __sb.Append("GachaId: ");
      __sb.Append(this.GachaId);
      __sb.Append(",PrefabAsset: ");
      __sb.Append(this.PrefabAsset);
      __sb.Append(",Title: ");
      __sb.Append(this.Title);
      __sb.Append(",Description: ");
      __sb.Append(this.Description);
      __sb.Append(",Skins: ");
      // Collections are appended as objects, so the output shows their type names, not their
      // contents, and unset maps append nothing.
      __sb.Append(this.Skins);
      __sb.Append(",SkinsAndSkills: ");
      __sb.Append(this.SkinsAndSkills);
      __sb.Append(",OtherText: ");
      __sb.Append(this.OtherText);
      __sb.Append(")");
      return __sb.ToString();
    }
  }
}
