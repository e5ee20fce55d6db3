/*
 * Describes an XP item bound to a character class, with an amount and an icon location, and
 * serializes it through Thrift. All five fields are required. Read skips unknown or mistyped
 * fields, and once the stop marker is reached it throws INVALID_DATA if any field is missing.
 * Write emits all five in ID order. IconSprite and IconSpriteGrey pair the stored atlas path with
 * the sprite name, as is or with a suffix, for the UI.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Thrift;
using Thrift.Protocol;

namespace TaltaDor.DataModel {
  [Serializable]
  public class CharacterXpItem : TAbstractBase, TBase {

    public string XpItemId { get; set; }

    /// <summary>
    /// The wire integer is cast without a check, so any int value is accepted here, including 0 for
    /// Any.
    /// </summary>
    public CharacterClass CharacterClass { get; set; }

    /// <summary>
    /// Stored and sent as a 32-bit integer; Read accepts any value, including zero and negatives.
    /// </summary>
    public int Amt { get; set; }

    public string IconAtlas { get; set; }

    public string IconSpriteName { get; set; }

    public UISpriteProxy.SpriteId IconSprite {
      get {
        // A new SpriteId is built on each access, from IconAtlas cast to AssetId and from
        // IconSpriteName as it is.
        return new UISpriteProxy.SpriteId { assetName = (AssetId)IconAtlas, spriteName = IconSpriteName };
      }
    }

    /// <summary>
    /// The greyed-out variant of the icon, named with "_grey" after the icon's sprite.
    /// </summary>
    public UISpriteProxy.SpriteId IconSpriteGrey {
      get {
        // A sprite name of xp_small gives xp_small_grey in the same atlas. A null name gives just
        // _grey, because string concatenation treats null as empty.
        return new UISpriteProxy.SpriteId { assetName = (AssetId)IconAtlas, spriteName = IconSpriteName + "_grey" };
      }
    }

    public CharacterXpItem() {
    }

    /// <summary>
    /// The required-field flags are local to each call, so reading into a reused instance still
    /// needs all five fields in the new stream.
    /// </summary>
    public void Read (TProtocol iprot) {
      bool isset_xpItemId = false;
      bool isset_characterClass = false;
      bool isset_amt = false;
      bool isset_iconAtlas = false;
      bool isset_iconSpriteName = false;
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
              XpItemId = iprot.ReadString();
              isset_xpItemId = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 2:
            if (field.Type == TType.I32) {
              CharacterClass = (CharacterClass)iprot.ReadI32();
              isset_characterClass = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 3:
            if (field.Type == TType.I32) {
              // Unlike the enum fields, Amt is a plain int and needs no cast.
              Amt = iprot.ReadI32();
              isset_amt = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 4:
            if (field.Type == TType.String) {
              IconAtlas = iprot.ReadString();
              isset_iconAtlas = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 5:
            if (field.Type == TType.String) {
              IconSpriteName = iprot.ReadString();
              isset_iconSpriteName = true;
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
      // All five checks run after ReadStructEnd, so a failure leaves the protocol past the whole
      // struct.
      if (!isset_xpItemId)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_characterClass)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_amt)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_iconAtlas)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_iconSpriteName)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
    }

    /// <summary>
    /// Every field is required, so all five are always written; the strings get no null check
    /// before WriteString.
    /// </summary>
    public void Write(TProtocol oprot) {
      TStruct struc = new TStruct("CharacterXpItem");
      oprot.WriteStructBegin(struc);
      TField field = new TField();
      field.Name = "xpItemId";
      field.Type = TType.String;
      field.ID = 1;
      oprot.WriteFieldBegin(field);
      oprot.WriteString(XpItemId);
      oprot.WriteFieldEnd();
      field.Name = "characterClass";
      field.Type = TType.I32;
      field.ID = 2;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32((int)CharacterClass);
      oprot.WriteFieldEnd();
      field.Name = "amt";
      field.Type = TType.I32;
      field.ID = 3;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32(Amt);
      oprot.WriteFieldEnd();
      field.Name = "iconAtlas";
      field.Type = TType.String;
      field.ID = 4;
      oprot.WriteFieldBegin(field);
      oprot.WriteString(IconAtlas);
      oprot.WriteFieldEnd();
      field.Name = "iconSpriteName";
      field.Type = TType.String;
      field.ID = 5;
      oprot.WriteFieldBegin(field);
      oprot.WriteString(IconSpriteName);
      oprot.WriteFieldEnd();
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    public override string ToString() {
      StringBuilder __sb = new StringBuilder("CharacterXpItem(");
      __sb.Append("XpItemId: ");
      __sb.Append(this.XpItemId);
      __sb.Append(",CharacterClass: ");
      __sb.Append(this.CharacterClass);
      __sb.Append(",Amt: ");
      __sb.Append(this.Amt);
      __sb.Append(",IconAtlas: ");
      __sb.Append(this.IconAtlas);
      __sb.Append(",IconSpriteName: ");
      __sb.Append(this.IconSpriteName);
      __sb.Append(")");
      return __sb.ToString();
    }
  }
}
