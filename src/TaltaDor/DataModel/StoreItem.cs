/*
 * Carries a store entry of eight fields, five required and three optional, and moves it to and
 * from a Thrift protocol. The optional strings CostId, IconAtlas and IconSprite go through
 * property setters that also raise a flag in __isset. Write emits an optional field only when its
 * value is non-null and its flag is raised, so a value that was never set stays off the wire. Read
 * fills the properties through the same setters, which is how a field received becomes one that
 * gets written back. Icon combines the two icon strings into one sprite id on demand.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Thrift;
using Thrift.Protocol;

namespace TaltaDor.DataModel {
  [Serializable]
  public class StoreItem : TAbstractBase, TBase {

    public string ItemId { get; set; }

    private string _costId;
    public string CostId {
      get {
        return _costId;
      }
      set {
        // Setting the property, even to null, raises the flag; no code here lowers it, so it only
        // marks that a set happened.
        __isset.costId = true;
        this._costId = value;
      }
    }

    public int Value { get; set; }

    public RewardType RewardType { get; set; }

    public string RewardId { get; set; }

    public int RewardValue { get; set; }

    private string _iconAtlas;
    public string IconAtlas {
      get {
        return _iconAtlas;
      }
      set {
        __isset.iconAtlas = true;
        this._iconAtlas = value;
      }
    }

    private string _iconSprite;
    public string IconSprite {
      get {
        return _iconSprite;
      }
      set {
        __isset.iconSprite = true;
        this._iconSprite = value;
      }
    }

    /// <summary>
    /// Built anew on each get from the current IconAtlas and IconSprite, so it follows later
    /// changes to either and is not stored.
    /// </summary>
    public UISpriteProxy.SpriteId Icon {
      get {
        return new UISpriteProxy.SpriteId { assetName = (AssetId)IconAtlas, spriteName = IconSprite };
      }
    }

    /// <summary>
    /// One flag per optional field; required fields have none because Read enforces them and Write
    /// always emits them.
    /// </summary>
    public Isset __isset;
    [Serializable]
    public struct Isset {
      public bool costId;
      public bool iconAtlas;
      public bool iconSprite;
    }

    public StoreItem() {
    }

    /// <summary>
    /// Only the five required fields are tracked locally. An optional field that is absent leaves
    /// its property and its __isset flag as they were before the call, which matters when one
    /// object is read into more than once.
    /// </summary>
    public void Read (TProtocol iprot) {
      bool isset_itemId = false;
      bool isset_value = false;
      bool isset_rewardType = false;
      bool isset_rewardId = false;
      bool isset_rewardValue = false;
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
              ItemId = iprot.ReadString();
              isset_itemId = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 2:
            if (field.Type == TType.String) {
              // Assigning through the property rather than the field raises __isset.costId, so a
              // CostId that arrived is written back by Write.
              CostId = iprot.ReadString();
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 3:
            if (field.Type == TType.I32) {
              Value = iprot.ReadI32();
              isset_value = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 4:
            if (field.Type == TType.I32) {
              // The enum cast keeps any int, so a number that names no RewardType member still
              // lands here without error.
              RewardType = (RewardType)iprot.ReadI32();
              isset_rewardType = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 5:
            if (field.Type == TType.String) {
              RewardId = iprot.ReadString();
              isset_rewardId = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 6:
            if (field.Type == TType.I32) {
              RewardValue = iprot.ReadI32();
              isset_rewardValue = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 7:
            if (field.Type == TType.String) {
              IconAtlas = iprot.ReadString();
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 8:
            if (field.Type == TType.String) {
              IconSprite = iprot.ReadString();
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
      // All five checks throw the same INVALID_DATA code, so the exception does not tell which
      // required field was absent.
      if (!isset_itemId)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_value)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_rewardType)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_rewardId)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_rewardValue)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
    }

    public void Write(TProtocol oprot) {
      TStruct struc = new TStruct("StoreItem");
      oprot.WriteStructBegin(struc);
      TField field = new TField();
      field.Name = "itemId";
      field.Type = TType.String;
      field.ID = 1;
      oprot.WriteFieldBegin(field);
      oprot.WriteString(ItemId);
      oprot.WriteFieldEnd();
      // Example: after CostId = null the flag is true but the value is null, so the field is left
      // out instead of being written as a null string.
      if (CostId != null && __isset.costId) {
        field.Name = "costId";
        field.Type = TType.String;
        field.ID = 2;
        oprot.WriteFieldBegin(field);
        oprot.WriteString(CostId);
        oprot.WriteFieldEnd();
      }
      field.Name = "value";
      field.Type = TType.I32;
      field.ID = 3;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32(Value);
      oprot.WriteFieldEnd();
      field.Name = "rewardType";
      field.Type = TType.I32;
      field.ID = 4;
      oprot.WriteFieldBegin(field);
      // RewardType goes out as its underlying int, the same number Read cast back from.
      oprot.WriteI32((int)RewardType);
      oprot.WriteFieldEnd();
      field.Name = "rewardId";
      field.Type = TType.String;
      field.ID = 5;
      oprot.WriteFieldBegin(field);
      oprot.WriteString(RewardId);
      oprot.WriteFieldEnd();
      field.Name = "rewardValue";
      field.Type = TType.I32;
      field.ID = 6;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32(RewardValue);
      oprot.WriteFieldEnd();
      if (IconAtlas != null && __isset.iconAtlas) {
        field.Name = "iconAtlas";
        field.Type = TType.String;
        field.ID = 7;
        oprot.WriteFieldBegin(field);
        oprot.WriteString(IconAtlas);
        oprot.WriteFieldEnd();
      }
      if (IconSprite != null && __isset.iconSprite) {
        field.Name = "iconSprite";
        field.Type = TType.String;
        field.ID = 8;
        oprot.WriteFieldBegin(field);
        oprot.WriteString(IconSprite);
        oprot.WriteFieldEnd();
      }
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    public override string ToString() {
      StringBuilder __sb = new StringBuilder("StoreItem(");
      __sb.Append("ItemId: ");
      __sb.Append(this.ItemId);
      __sb.Append(",CostId: ");
      __sb.Append(this.CostId);
      __sb.Append(",Value: ");
      __sb.Append(this.Value);
      __sb.Append(",RewardType: ");
      __sb.Append(this.RewardType);
      __sb.Append(",RewardId: ");
      __sb.Append(this.RewardId);
      __sb.Append(",RewardValue: ");
      __sb.Append(this.RewardValue);
      __sb.Append(",IconAtlas: ");
      __sb.Append(this.IconAtlas);
      __sb.Append(",IconSprite: ");
      __sb.Append(this.IconSprite);
      __sb.Append(")");
      return __sb.ToString();
    }
  }
}
