/*
 * Carries a required character id and an int Levels value as Thrift fields 1 and 2, with a
 * constructor that fills both at once. Read accepts either order, skips unknown ids and mismatched
 * wire types, and throws INVALID_DATA when either field is missing. Write always emits both and
 * then the stop marker.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Thrift;
using Thrift.Protocol;

namespace TaltaDor.Debug {
  [Serializable]
  public class ForceCharacterLevel : TAbstractBase, TBase {

    public string CharacterId { get; set; }

    public int Levels { get; set; }

    public ForceCharacterLevel() {
    }

    /// <summary>
    /// Calls the empty constructor first, then assigns; a null characterId is accepted here and not
    /// checked.
    /// </summary>
    public ForceCharacterLevel(string characterId, int levels) : this() {
      this.CharacterId = characterId;
      this.Levels = levels;
    }

    public void Read (TProtocol iprot) {
      bool isset_characterId = false;
      bool isset_levels = false;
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
              CharacterId = iprot.ReadString();
              isset_characterId = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 2:
            if (field.Type == TType.I32) {
              // Levels keeps any int read, with no check of sign or range; a later Levels field
              // overrides an earlier one.
              Levels = iprot.ReadI32();
              isset_levels = true;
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
      // The first missing field found throws, and both cases raise the same INVALID_DATA code, so
      // the exception does not name the field.
      if (!isset_characterId)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_levels)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
    }

    public void Write(TProtocol oprot) {
      TStruct struc = new TStruct("ForceCharacterLevel");
      oprot.WriteStructBegin(struc);
      TField field = new TField();
      field.Name = "characterId";
      field.Type = TType.String;
      field.ID = 1;
      oprot.WriteFieldBegin(field);
      oprot.WriteString(CharacterId);
      oprot.WriteFieldEnd();
      field.Name = "levels";
      field.Type = TType.I32;
      field.ID = 2;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32(Levels);
      oprot.WriteFieldEnd();
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    public override string ToString() {
      StringBuilder __sb = new StringBuilder("ForceCharacterLevel(");
      __sb.Append("CharacterId: ");
      __sb.Append(this.CharacterId);
      __sb.Append(",Levels: ");
      __sb.Append(this.Levels);
      __sb.Append(")");
      return __sb.ToString();
    }
  }
}
