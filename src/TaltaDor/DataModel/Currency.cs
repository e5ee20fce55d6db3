/*
 * Describes a currency by ID and icon, with an optional big-icon sprite, recharge cap and recharge
 * rate, and carries it over Thrift. Read requires fields 1 to 3 and throws INVALID_DATA if any is
 * missing. Fields 4 to 6 are optional, and their property setters flag them in __isset when
 * assigned. Write emits the three required fields, then each optional field only if its flag is
 * set, and BigIconSprite also only if it is non-null. BigIcon falls back to the regular sprite
 * when no big one is given.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Thrift;
using Thrift.Protocol;

namespace TaltaDor.DataModel {
  [Serializable]
  public class Currency : TAbstractBase, TBase {

    public string CurrencyId { get; set; }

    public string IconAtlas { get; set; }

    public string IconSprite { get; set; }

    /// <summary>
    /// Backing field. The setter marks bigIconSprite as present even when it is assigned null.
    /// </summary>
    private string _bigIconSprite;
    public string BigIconSprite {
      get {
        return _bigIconSprite;
      }
      set {
        __isset.bigIconSprite = true;
        this._bigIconSprite = value;
      }
    }

    /// <summary>
    /// An int defaults to 0, so only the __isset flag, not the value, tells a missing cap apart
    /// from a cap of 0.
    /// </summary>
    private int _maxRecharge;
    public int MaxRecharge {
      get {
        return _maxRecharge;
      }
      set {
        __isset.maxRecharge = true;
        this._maxRecharge = value;
      }
    }

    /// <summary>
    /// As with MaxRecharge, only __isset.rechargeRate tells an unset rate apart from a rate of 0.
    /// </summary>
    private int _rechargeRate;
    public int RechargeRate {
      get {
        return _rechargeRate;
      }
      set {
        __isset.rechargeRate = true;
        this._rechargeRate = value;
      }
    }

    public UISpriteProxy.SpriteId Icon {
      get {
        return new UISpriteProxy.SpriteId { assetName = (AssetId)IconAtlas, spriteName = IconSprite };
      }
    }

    /// <summary>
    /// A fixed fallback icon in the store currency atlas, which depends on no Currency instance's
    /// fields.
    /// </summary>
    public static UISpriteProxy.SpriteId DefaultIcon {
      get {
        return new UISpriteProxy.SpriteId { assetName = (AssetId)"Assets/Asset Bundles/Store/Currency icon Atlas.prefab", spriteName = "currency_default" };
      }
    }

    public UISpriteProxy.SpriteId BigIcon {
      get {
        // When BigIconSprite is null, as when field 4 never arrived, the regular IconSprite name
        // is used in the same atlas.
        return new UISpriteProxy.SpriteId { assetName = (AssetId)IconAtlas, spriteName = BigIconSprite ?? IconSprite };
      }
    }

    public string name {
      get {
        // A currency ID of gold looks up currency_gold_name through the scene's translator.
        return PerSceneSingleton<TranslateScene>.Instance.Get("currency_" + CurrencyId + "_name");
      }
    }

    /// <summary>
    /// Presence flags for the three optional fields. Only their property setters set them; reading
    /// the required fields never touches them.
    /// </summary>
    public Isset __isset;
    [Serializable]
    public struct Isset {
      public bool bigIconSprite;
      public bool maxRecharge;
      public bool rechargeRate;
    }

    public Currency() {
    }

    /// <summary>
    /// Read sets flags only for the fields it receives and never clears them. An instance whose
    /// optional fields were assigned before keeps those values and flags if the stream leaves them
    /// out.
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
          case 1:
            if (field.Type == TType.String) {
              CurrencyId = iprot.ReadString();
              isset_currencyId = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 2:
            if (field.Type == TType.String) {
              IconAtlas = iprot.ReadString();
              isset_iconAtlas = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 3:
            if (field.Type == TType.String) {
              IconSprite = iprot.ReadString();
              isset_iconSprite = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 4:
            if (field.Type == TType.String) {
              BigIconSprite = iprot.ReadString();
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 5:
            if (field.Type == TType.I32) {
              // Assigning through the property sets __isset.maxRecharge, so a cap read here, even
              // 0, is written out again.
              MaxRecharge = iprot.ReadI32();
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 6:
            if (field.Type == TType.I32) {
              RechargeRate = iprot.ReadI32();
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
      // Only the three required fields are checked, so a struct with none of fields 4 to 6 still
      // passes.
      if (!isset_currencyId)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_iconAtlas)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_iconSprite)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
    }

    public void Write(TProtocol oprot) {
      TStruct struc = new TStruct("Currency");
      oprot.WriteStructBegin(struc);
      TField field = new TField();
      field.Name = "currencyId";
      field.Type = TType.String;
      field.ID = 1;
      oprot.WriteFieldBegin(field);
      oprot.WriteString(CurrencyId);
      oprot.WriteFieldEnd();
      field.Name = "iconAtlas";
      field.Type = TType.String;
      field.ID = 2;
      oprot.WriteFieldBegin(field);
      oprot.WriteString(IconAtlas);
      oprot.WriteFieldEnd();
      field.Name = "iconSprite";
      field.Type = TType.String;
      field.ID = 3;
      oprot.WriteFieldBegin(field);
      oprot.WriteString(IconSprite);
      oprot.WriteFieldEnd();
      // Writing needs both a non-null value and the flag. A BigIconSprite set to null is left out
      // and reads back as absent.
      if (BigIconSprite != null && __isset.bigIconSprite) {
        field.Name = "bigIconSprite";
        field.Type = TType.String;
        field.ID = 4;
        oprot.WriteFieldBegin(field);
        oprot.WriteString(BigIconSprite);
        oprot.WriteFieldEnd();
      }
      // Int fields have no null case, so the flag alone decides, and a value set to 0 is still
      // sent.
      if (__isset.maxRecharge) {
        field.Name = "maxRecharge";
        field.Type = TType.I32;
        field.ID = 5;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32(MaxRecharge);
        oprot.WriteFieldEnd();
      }
      if (__isset.rechargeRate) {
        field.Name = "rechargeRate";
        field.Type = TType.I32;
        field.ID = 6;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32(RechargeRate);
        oprot.WriteFieldEnd();
      }
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    /// <summary>
    /// Optional fields are printed even when unset, so an absent MaxRecharge shows as 0 and an
    /// absent BigIconSprite as empty.
    /// </summary>
    public override string ToString() {
      StringBuilder __sb = new StringBuilder("Currency(");
      __sb.Append("CurrencyId: ");
      __sb.Append(this.CurrencyId);
      __sb.Append(",IconAtlas: ");
      __sb.Append(this.IconAtlas);
      __sb.Append(",IconSprite: ");
      __sb.Append(this.IconSprite);
      __sb.Append(",BigIconSprite: ");
      __sb.Append(this.BigIconSprite);
      __sb.Append(",MaxRecharge: ");
      __sb.Append(this.MaxRecharge);
      __sb.Append(",RechargeRate: ");
      __sb.Append(this.RechargeRate);
      __sb.Append(")");
      return __sb.ToString();
    }
  }
}
