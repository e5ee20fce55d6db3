/*
 * Describes an interactive object by id, model asset, an interact skill id and an exhausted skill
 * id, plus an optional VfxGeneric string list, and carries it across a Thrift protocol as fields 1
 * to 5. Read requires the four strings and treats the list as optional. Write sends the list only
 * after it has been assigned. GameModelPath turns ModelAsset into a prefab path.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Thrift;
using Thrift.Protocol;

namespace TaltaDor.DataModel {
  [Serializable]
  public class Interactive : TAbstractBase, TBase {

    public string InteractiveId { get; set; }

    public string ModelAsset { get; set; }

    public string InteractSkill { get; set; }

    public string ExhaustedSkill { get; set; }

    private List<string> _vfxGeneric;
    /// <summary>
    /// Assigning any value, even null, sets __isset.vfxGeneric; no code here clears it.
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
    /// Uses the same template as Destructible: ModelAsset "lever" yields "Assets/Asset
    /// Bundles/lever_in_game_model.prefab". A null ModelAsset leaves just "_in_game_model.prefab"
    /// after the folder.
    /// </summary>
    public string GameModelPath {
      get {
        return string.Format("Assets/Asset Bundles/{0}_in_game_model.prefab", this.ModelAsset);
      }
    }

    /// <summary>
    /// One flag per optional field. A new instance has it false, so field 5 stays off the wire
    /// until VfxGeneric is assigned.
    /// </summary>
    public Isset __isset;
    [Serializable]
    public struct Isset {
      public bool vfxGeneric;
    }

    public Interactive() {
    }

    /// <summary>
    /// Consumes fields until Stop, skipping unknown IDs and any known ID sent with the wrong wire
    /// type. For example, an InteractSkill sent as I32 is skipped, isset_interactSkill stays false,
    /// and the struct is rejected after ReadStructEnd.
    /// </summary>
    public void Read (TProtocol iprot) {
      bool isset_interactiveId = false;
      bool isset_modelAsset = false;
      bool isset_interactSkill = false;
      bool isset_exhaustedSkill = false;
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
              InteractiveId = iprot.ReadString();
              isset_interactiveId = true;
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
            if (field.Type == TType.String) {
              InteractSkill = iprot.ReadString();
              isset_interactSkill = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 4:
            if (field.Type == TType.String) {
              ExhaustedSkill = iprot.ReadString();
              isset_exhaustedSkill = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 5:
            if (field.Type == TType.List) {
              {
                // The list is replaced for each occurrence, so a second field 5 discards the items
                // read from the first.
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
      // The four string fields are checked in ID order. The first missing one throws, and the
      // object keeps whatever was read before that point.
      if (!isset_interactiveId)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_modelAsset)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_interactSkill)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_exhaustedSkill)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
    }

    public void Write(TProtocol oprot) {
      TStruct struc = new TStruct("Interactive");
      oprot.WriteStructBegin(struc);
      TField field = new TField();
      field.Name = "interactiveId";
      field.Type = TType.String;
      field.ID = 1;
      oprot.WriteFieldBegin(field);
      oprot.WriteString(InteractiveId);
      oprot.WriteFieldEnd();
      field.Name = "modelAsset";
      field.Type = TType.String;
      field.ID = 2;
      oprot.WriteFieldBegin(field);
      oprot.WriteString(ModelAsset);
      oprot.WriteFieldEnd();
      field.Name = "interactSkill";
      field.Type = TType.String;
      field.ID = 3;
      oprot.WriteFieldBegin(field);
      oprot.WriteString(InteractSkill);
      oprot.WriteFieldEnd();
      field.Name = "exhaustedSkill";
      field.Type = TType.String;
      field.ID = 4;
      oprot.WriteFieldBegin(field);
      oprot.WriteString(ExhaustedSkill);
      oprot.WriteFieldEnd();
      // Sends field 5 when the list is non-null and has been assigned; an assigned empty list goes
      // out as a string list of count 0.
      if (VfxGeneric != null && __isset.vfxGeneric) {
        field.Name = "vfxGeneric";
        field.Type = TType.List;
        field.ID = 5;
        oprot.WriteFieldBegin(field);
        {
          // The header gives the element type and count up front; for example, two names give a
          // string list of count 2, so the reader knows how many strings to take.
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
      StringBuilder __sb = new StringBuilder("Interactive(");
      __sb.Append("InteractiveId: ");
      __sb.Append(this.InteractiveId);
      __sb.Append(",ModelAsset: ");
      __sb.Append(this.ModelAsset);
      __sb.Append(",InteractSkill: ");
      __sb.Append(this.InteractSkill);
      __sb.Append(",ExhaustedSkill: ");
      __sb.Append(this.ExhaustedSkill);
      __sb.Append(",VfxGeneric: ");
      // Append(object) uses the list's own ToString, which shows its type name rather than its
      // items.
      __sb.Append(this.VfxGeneric);
      __sb.Append(")");
      return __sb.ToString();
    }
  }
}
