/*
 * Turns a request naming a character id and a skill id, both strings, to and from a Thrift struct
 * in which they are fields 1 and 2. Read matches fields by id, so the order in which they arrive
 * does not matter. If an id repeats, the later value overwrites the earlier one. After the stop
 * marker, Read throws unless both fields arrived with string type. Write always emits both fields
 * in id order.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Thrift;
using Thrift.Protocol;

namespace TaltaDor.Profile {
  [Serializable]
  public class PurchaseCharacterSkillLevelRequest : TAbstractBase, TBase {

    public string CharacterId { get; set; }

    public string SkillId { get; set; }

    public PurchaseCharacterSkillLevelRequest() {
    }

    public void Read (TProtocol iprot) {
      bool isset_characterId = false;
      bool isset_skillId = false;
      TField field;
      iprot.ReadStructBegin();
      while (true) {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) {
          break;
        }
        // Dispatches on the numeric field id, not the name. A field renamed by the sender is still
        // read as long as its id and type match.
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
            if (field.Type == TType.String) {
              SkillId = iprot.ReadString();
              isset_skillId = true;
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
      // Both checks throw the same INVALID_DATA exception. The caller cannot tell which required
      // field was missing, or whether both were.
      if (!isset_characterId)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_skillId)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
    }

    public void Write(TProtocol oprot) {
      TStruct struc = new TStruct("PurchaseCharacterSkillLevelRequest");
      oprot.WriteStructBegin(struc);
      // One TField instance is reused for both fields. Name, type and id are all reassigned before
      // each WriteFieldBegin, so that every header describes its own field.
      TField field = new TField();
      field.Name = "characterId";
      field.Type = TType.String;
      field.ID = 1;
      oprot.WriteFieldBegin(field);
      oprot.WriteString(CharacterId);
      oprot.WriteFieldEnd();
      field.Name = "skillId";
      field.Type = TType.String;
      field.ID = 2;
      oprot.WriteFieldBegin(field);
      oprot.WriteString(SkillId);
      oprot.WriteFieldEnd();
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    public override string ToString() {
      StringBuilder __sb = new StringBuilder("PurchaseCharacterSkillLevelRequest(");
      __sb.Append("CharacterId: ");
      __sb.Append(this.CharacterId);
      __sb.Append(",SkillId: ");
      __sb.Append(this.SkillId);
      __sb.Append(")");
      return __sb.ToString();
    }
  }
}
