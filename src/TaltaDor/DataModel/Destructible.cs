/*
 * Describes a destructible object by id, model asset, ally type and the skill id used when it is
 * destroyed, plus an optional VfxGeneric string list, and carries it over a Thrift protocol. Read
 * and Write agree on field IDs 1 to 5. The first four fields are required on read, while field 5
 * is written only when the Isset flag raised by the VfxGeneric setter is on. GameModelPath derives
 * a prefab path from ModelAsset.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Thrift;
using Thrift.Protocol;

namespace TaltaDor.DataModel {
  [Serializable]
  public class Destructible : TAbstractBase, TBase {

    public string DestructibleId { get; set; }

    public string ModelAsset { get; set; }

    public AllyType AllyType { get; set; }

    public string DestroyedSkillId { get; set; }

    private List<string> _vfxGeneric;
    /// <summary>
    /// Every assignment raises __isset.vfxGeneric, including the one in Read and an assignment of
    /// null; nothing here clears the flag.
    /// </summary>
    public List<string> VfxGeneric {
      get {
        return _vfxGeneric;
      }
      set {
        __isset.vfxGeneric = true;
        this._vfxGeneric = value;
      }
    }

    /// <summary>
    /// Inserts ModelAsset into a fixed template: "crate" gives "Assets/Asset
    /// Bundles/crate_in_game_model.prefab". A null ModelAsset formats as empty, leaving
    /// "_in_game_model.prefab" as the file name.
    /// </summary>
    public string GameModelPath {
      get {
        return string.Format("Assets/Asset Bundles/{0}_in_game_model.prefab", this.ModelAsset);
      }
    }

    /// <summary>
    /// Tracks which optional fields were assigned. A default struct has every flag false, so a new
    /// instance writes no field 5 until VfxGeneric is set.
    /// </summary>
    public Isset __isset;
    [Serializable]
    public struct Isset {
      public bool vfxGeneric;
    }

    public Destructible() {
    }

    /// <summary>
    /// Pulls fields until Stop. Fields 1 to 4 must each arrive with their expected type, or Read
    /// throws after ReadStructEnd. Field 5 is optional, and if it is absent VfxGeneric stays null.
    /// </summary>
    public void Read (TProtocol iprot) {
      bool isset_destructibleId = false;
      bool isset_modelAsset = false;
      bool isset_allyType = false;
      bool isset_destroyedSkillId = false;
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
              DestructibleId = iprot.ReadString();
              isset_destructibleId = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 2:
            if (field.Type == TType.String) {
              ModelAsset = iprot.ReadString();
              isset_modelAsset = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 3:
            if (field.Type == TType.I32) {
              // The integer is cast with no range check, so a value that has no named AllyType
              // member is kept as it is.
              AllyType = (AllyType)iprot.ReadI32();
              isset_allyType = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 4:
            if (field.Type == TType.String) {
              DestroyedSkillId = iprot.ReadString();
              isset_destroyedSkillId = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 5:
            if (field.Type == TType.List) {
              {
                // A new list replaces any earlier one before items are added, so a repeated field
                // 5 keeps only the last list instead of merging the two.
                VfxGeneric = new List<string>();
                TList _list0 = iprot.ReadListBegin();
                for( int _i1 = 0; _i1 < _list0.Count; ++_i1)
                {
                  string _elem2 = null;
                  _elem2 = iprot.ReadString();
                  VfxGeneric.Add(_elem2);
                }
                iprot.ReadListEnd();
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
      if (!isset_destructibleId)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_modelAsset)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_allyType)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_destroyedSkillId)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
    }

    public void Write(TProtocol oprot) {
      TStruct struc = new TStruct("Destructible");
      oprot.WriteStructBegin(struc);
      TField field = new TField();
      field.Name = "destructibleId";
      field.Type = TType.String;
      field.ID = 1;
      oprot.WriteFieldBegin(field);
      oprot.WriteString(DestructibleId);
      oprot.WriteFieldEnd();
      field.Name = "modelAsset";
      field.Type = TType.String;
      field.ID = 2;
      oprot.WriteFieldBegin(field);
      oprot.WriteString(ModelAsset);
      oprot.WriteFieldEnd();
      field.Name = "allyType";
      field.Type = TType.I32;
      field.ID = 3;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32((int)AllyType);
      oprot.WriteFieldEnd();
      field.Name = "destroyedSkillId";
      field.Type = TType.String;
      field.ID = 4;
      oprot.WriteFieldBegin(field);
      oprot.WriteString(DestroyedSkillId);
      oprot.WriteFieldEnd();
      // Field 5 is sent only when the list is non-null and was assigned through the setter. An
      // assigned empty list is still written, with a count of zero.
      if (VfxGeneric != null && __isset.vfxGeneric) {
        field.Name = "vfxGeneric";
        field.Type = TType.List;
        field.ID = 5;
        oprot.WriteFieldBegin(field);
        {
          oprot.WriteListBegin(new TList(TType.String, VfxGeneric.Count));
          foreach (string _iter0 in VfxGeneric)
          {
            oprot.WriteString(_iter0);
          }
          oprot.WriteListEnd();
        }
        oprot.WriteFieldEnd();
      }
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    public override string ToString() {
      StringBuilder __sb = new StringBuilder("Destructible(");
      __sb.Append("DestructibleId: ");
      __sb.Append(this.DestructibleId);
      __sb.Append(",ModelAsset: ");
      __sb.Append(this.ModelAsset);
      __sb.Append(",AllyType: ");
      __sb.Append(this.AllyType);
      __sb.Append(",DestroyedSkillId: ");
      __sb.Append(this.DestroyedSkillId);
      __sb.Append(",VfxGeneric: ");
      // Append(object) prints the list's type name, not its items.
      __sb.Append(this.VfxGeneric);
      __sb.Append(")");
      return __sb.ToString();
    }
  }
}
