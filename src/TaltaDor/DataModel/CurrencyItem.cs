/*
 * Holds a currency's id plus the atlas and sprite names that make up its icon, and moves them to
 * and from a Thrift protocol. Read fills the three properties from wire fields 2, 3 and 4 and
 * rejects a struct missing any of them. Write emits the same three fields in that order. Icon
 * turns the stored names into a sprite id for the UI, and DefaultIcon does the same for a fixed
 * atlas path and sprite name.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Thrift;
using Thrift.Protocol;

namespace TaltaDor.DataModel {
  [Serializable]
  public class CurrencyItem : TAbstractBase, TBase {

    public string CurrencyId { get; set; }

    public string IconAtlas { get; set; }

    public string IconSprite { get; set; }

    /// <summary>
    /// Builds a new sprite id on every get from the current IconAtlas and IconSprite, so a later
    /// change to either shows up at once; nothing is cached.
    /// </summary>
    public UISpriteProxy.SpriteId Icon {
      get {
        return new UISpriteProxy.SpriteId { assetName = (AssetId)IconAtlas, spriteName = IconSprite };
      }
    }

    /// <summary>
    /// Static fallback icon that depends on no instance; a fresh value is returned on each access.
    /// </summary>
    public static UISpriteProxy.SpriteId DefaultIcon {
      get {
        return new UISpriteProxy.SpriteId { assetName = (AssetId)"Assets/Asset Bundles/Store/Currency icon Atlas.prefab", spriteName = "currency_item_default" };
      }
    }

    public CurrencyItem() {
    }

    /// <summary>
    /// Reads fields until the Stop marker, in whatever order they arrive. A known ID with the wrong
    /// wire type is skipped and not marked as set, so the struct then fails the checks below.
    /// Unknown IDs are skipped silently, and if an ID repeats, the last value read wins.
    /// </summary>
    public void Read (TProtocol iprot) {
      bool isset_currencyId = false;
      bool isset_iconAtlas = false;
      bool isset_iconSprite = false;
      TField field;
      iprot.ReadStructBegin();
      while (true) {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) {
          break;
        }
        switch (field.ID) {
          case 2:
            if (field.Type == TType.String) {
              CurrencyId = iprot.ReadString();
              isset_currencyId = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 3:
            if (field.Type == TType.String) {
              IconAtlas = iprot.ReadString();
              isset_iconAtlas = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 4:
            if (field.Type == TType.String) {
              IconSprite = iprot.ReadString();
              isset_iconSprite = true;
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
      // All three fields are required: a stream holding only fields 2 and 3 throws here, after the
      // whole struct has been consumed.
      if (!isset_currencyId)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_iconAtlas)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_iconSprite)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
    }

    /// <summary>
    /// Writes fields in ID order 2, 3, 4 and then Stop, which is what ends the loop in Read.
    /// </summary>
    public void Write(TProtocol oprot) {
      TStruct struc = new TStruct("CurrencyItem");
      oprot.WriteStructBegin(struc);
      TField field = new TField();
      field.Name = "currencyId";
      field.Type = TType.String;
      field.ID = 2;
      oprot.WriteFieldBegin(field);
      oprot.WriteString(CurrencyId);
      oprot.WriteFieldEnd();
      field.Name = "iconAtlas";
      field.Type = TType.String;
      field.ID = 3;
      oprot.WriteFieldBegin(field);
      oprot.WriteString(IconAtlas);
      oprot.WriteFieldEnd();
      field.Name = "iconSprite";
      field.Type = TType.String;
      field.ID = 4;
      oprot.WriteFieldBegin(field);
      oprot.WriteString(IconSprite);
      oprot.WriteFieldEnd();
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    public override string ToString() {
      StringBuilder __sb = new StringBuilder("CurrencyItem(");
      __sb.Append("CurrencyId: ");
      __sb.Append(this.CurrencyId);
      __sb.Append(",IconAtlas: ");
      __sb.Append(this.IconAtlas);
      __sb.Append(",IconSprite: ");
      __sb.Append(this.IconSprite);
      __sb.Append(")");
      return __sb.ToString();
    }
  }
}
