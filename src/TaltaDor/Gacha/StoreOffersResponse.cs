/*
 * Answers a store-offers request with a success flag plus three optional parts: a list of basic
 * offers, a list of premium offers, and a map from string key to long value. Read rebuilds each
 * list element and map entry from the stream, delegating nested offers to their own Read, and
 * requires only the success flag. Write always emits success, and emits each optional part only
 * when its presence flag is raised and its collection is non-null. Each collection setter raises
 * that flag, so assigning a collection, even an empty one, makes it go on the wire.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Thrift;
using Thrift.Protocol;

namespace TaltaDor.Gacha {
  [Serializable]
  public class StoreOffersResponse : TAbstractBase, TBase {

    public bool Success { get; set; }

    private List<BasicGachaOffer> _basicOffers;
    public List<BasicGachaOffer> BasicOffers {
      get {
        return _basicOffers;
      }
      set {
        __isset.basicOffers = true;
        this._basicOffers = value;
      }
    }

    private List<PremiumGachaOffer> _premiumOffers;
    public List<PremiumGachaOffer> PremiumOffers {
      get {
        return _premiumOffers;
      }
      set {
        __isset.premiumOffers = true;
        this._premiumOffers = value;
      }
    }

    private Dictionary<string, long> _gachaTimeLeft;
    public Dictionary<string, long> GachaTimeLeft {
      get {
        return _gachaTimeLeft;
      }
      set {
        __isset.gachaTimeLeft = true;
        this._gachaTimeLeft = value;
      }
    }

    /// <summary>
    /// Presence flags for the three optional collections. Read raises them through the setters, so
    /// a field received empty still comes back out on Write as an empty list or map.
    /// </summary>
    public Isset __isset;
    [Serializable]
    public struct Isset {
      public bool basicOffers;
      public bool premiumOffers;
      public bool gachaTimeLeft;
    }

    public StoreOffersResponse() {
    }

    public void Read (TProtocol iprot) {
      // Only success is required. Any of fields 2 to 4 may be absent, which leaves that property
      // null.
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
            if (field.Type == TType.List) {
              {
                // A new list is made each time field 2 arrives, so a repeated field replaces the
                // earlier list instead of appending to it.
                BasicOffers = new List<BasicGachaOffer>();
                TList _list0 = iprot.ReadListBegin();
                // The loop runs for the count in the list header. A count of 0 yields an empty but
                // non-null list, with the flag raised.
                for( int _i1 = 0; _i1 < _list0.Count; ++_i1)
                {
                  BasicGachaOffer _elem2 = new BasicGachaOffer();
                  _elem2 = new BasicGachaOffer();
                  _elem2.Read(iprot);
                  BasicOffers.Add(_elem2);
                }
                iprot.ReadListEnd();
              }
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 3:
            if (field.Type == TType.List) {
              {
                PremiumOffers = new List<PremiumGachaOffer>();
                TList _list3 = iprot.ReadListBegin();
                for( int _i4 = 0; _i4 < _list3.Count; ++_i4)
                {
                  PremiumGachaOffer _elem5 = new PremiumGachaOffer();
                  _elem5 = new PremiumGachaOffer();
                  _elem5.Read(iprot);
                  PremiumOffers.Add(_elem5);
                }
                iprot.ReadListEnd();
              }
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 4:
            if (field.Type == TType.Map) {
              {
                // As with the lists, a second map field replaces the first dictionary rather than
                // merging into it.
                GachaTimeLeft = new Dictionary<string, long>();
                TMap _map6 = iprot.ReadMapBegin();
                for( int _i7 = 0; _i7 < _map6.Count; ++_i7)
                {
                  string _key8;
                  long _val9;
                  _key8 = iprot.ReadString();
                  _val9 = iprot.ReadI64();
                  // The indexer overwrites, so if a key appears twice in the stream the later
                  // value wins. The map then ends with one entry fewer than the header count.
                  GachaTimeLeft[_key8] = _val9;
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
      if (!isset_success)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
    }

    public void Write(TProtocol oprot) {
      TStruct struc = new TStruct("StoreOffersResponse");
      oprot.WriteStructBegin(struc);
      TField field = new TField();
      field.Name = "success";
      field.Type = TType.Bool;
      field.ID = 1;
      oprot.WriteFieldBegin(field);
      oprot.WriteBool(Success);
      oprot.WriteFieldEnd();
      if (BasicOffers != null && __isset.basicOffers) {
        field.Name = "basicOffers";
        field.Type = TType.List;
        field.ID = 2;
        oprot.WriteFieldBegin(field);
        {
          // The header count is taken from BasicOffers.Count, so the list must not change while it
          // is being written.
          oprot.WriteListBegin(new TList(TType.Struct, BasicOffers.Count));
          foreach (BasicGachaOffer _iter0 in BasicOffers)
          {
            _iter0.Write(oprot);
          }
          oprot.WriteListEnd();
        }
        oprot.WriteFieldEnd();
      }
      if (PremiumOffers != null && __isset.premiumOffers) {
        field.Name = "premiumOffers";
        field.Type = TType.List;
        field.ID = 3;
        oprot.WriteFieldBegin(field);
        {
          oprot.WriteListBegin(new TList(TType.Struct, PremiumOffers.Count));
          foreach (PremiumGachaOffer _iter1 in PremiumOffers)
          {
            _iter1.Write(oprot);
          }
          oprot.WriteListEnd();
        }
        oprot.WriteFieldEnd();
      }
      if (GachaTimeLeft != null && __isset.gachaTimeLeft) {
        field.Name = "gachaTimeLeft";
        field.Type = TType.Map;
        field.ID = 4;
        oprot.WriteFieldBegin(field);
        {
          // Each key is written with its value right after it, matching the key-then-value order
          // that Read expects.
          oprot.WriteMapBegin(new TMap(TType.String, TType.I64, GachaTimeLeft.Count));
          foreach (string _iter2 in GachaTimeLeft.Keys)
          {
            oprot.WriteString(_iter2);
            oprot.WriteI64(GachaTimeLeft[_iter2]);
          }
          oprot.WriteMapEnd();
        }
        oprot.WriteFieldEnd();
      }
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    public override string ToString() {
      StringBuilder __sb = new StringBuilder("StoreOffersResponse(");
      __sb.Append("Success: ");
      __sb.Append(this.Success);
      __sb.Append(",BasicOffers: ");
      // StringBuilder.Append on a list or dictionary uses the collection's ToString, which gives
      // its type name rather than its contents.
      __sb.Append(this.BasicOffers);
      __sb.Append(",PremiumOffers: ");
      __sb.Append(this.PremiumOffers);
      __sb.Append(",GachaTimeLeft: ");
      __sb.Append(this.GachaTimeLeft);
      __sb.Append(")");
      return __sb.ToString();
    }
  }
}
