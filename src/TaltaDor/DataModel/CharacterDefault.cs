/*
 * Describes a character by id together with two string lists, ActiveSkillIds and Skills, and
 * serializes them through a Thrift protocol as fields 1, 2 and 3. Read decodes each list from its
 * header count followed by that many strings. It throws INVALID_DATA after the struct if any of
 * the three fields did not arrive with the expected type. Write emits the id, then each list as a
 * header plus its elements, in ID order.
 */
using System.Collections.Generic;
namespace TaltaDor.DataModel
{
  [System.Serializable]
  public class CharacterDefault : Thrift.Protocol.TAbstractBase, Thrift.Protocol.TBase
  {
    public CharacterDefault()
    {
    }

    /// <summary>
    /// Stores the given list references directly, so later changes the caller makes to those lists
    /// show through this object and are written by Write.
    /// </summary>
    public CharacterDefault(string characterId, List<string> activeSkillIds, List<string> skills) : this()
    {
      this.CharacterId = characterId;
      this.ActiveSkillIds = activeSkillIds;
      this.Skills = skills;
    }

    public string CharacterId { get; set; }

    /// <summary>
    /// Nothing in this class ties ActiveSkillIds to Skills; the two lists are read, written and
    /// printed independently.
    /// </summary>
    public List<string> ActiveSkillIds { get; set; }

    public List<string> Skills { get; set; }

    public void Read(Thrift.Protocol.TProtocol iprot)
    {
      bool isset_characterId = false;
      bool isset_activeSkillIds = false;
      bool isset_skills = false;
      iprot.ReadStructBegin();
      while (true)
      {
        Thrift.Protocol.TField field = iprot.ReadFieldBegin();
        if (field.Type == Thrift.Protocol.TType.Stop)
        {
          break;
        }
        switch (field.ID)
        {
          case 1:
            if (field.Type == Thrift.Protocol.TType.String)
            {
              CharacterId = iprot.ReadString();
              isset_characterId = true;
            }
            else
            {
              Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 2:
            if (field.Type == Thrift.Protocol.TType.List)
            {
              {
                // Replaced with a new list on each occurrence of field 2, so when the field
                // repeats in the stream only the last list is kept.
                ActiveSkillIds = new List<string>();
                Thrift.Protocol.TList _list256 = iprot.ReadListBegin();
                // Reads exactly as many strings as the header's Count; Count 0 gives an empty list
                // that still satisfies the required check.
                for (int _i257 = 0; _i257 < _list256.Count; ++_i257)
                {
                  string _elem258 = default(string);
                  _elem258 = iprot.ReadString();
                  ActiveSkillIds.Add(_elem258);
                }
                iprot.ReadListEnd();
              }
              isset_activeSkillIds = true;
            }
            else
            {
              Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 3:
            if (field.Type == Thrift.Protocol.TType.List)
            {
              {
                // Same decoding as ActiveSkillIds but for field 3; each field gets its own list
                // instance even when the contents match.
                Skills = new List<string>();
                Thrift.Protocol.TList _list259 = iprot.ReadListBegin();
                for (int _i260 = 0; _i260 < _list259.Count; ++_i260)
                {
                  string _elem261 = default(string);
                  _elem261 = iprot.ReadString();
                  Skills.Add(_elem261);
                }
                iprot.ReadListEnd();
              }
              isset_skills = true;
            }
            else
            {
              Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          default: 
            Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
            break;
        }
        iprot.ReadFieldEnd();
      }
      iprot.ReadStructEnd();
      if (!isset_characterId)
        throw new Thrift.Protocol.TProtocolException(Thrift.Protocol.TProtocolException.INVALID_DATA);
      if (!isset_activeSkillIds)
        throw new Thrift.Protocol.TProtocolException(Thrift.Protocol.TProtocolException.INVALID_DATA);
      if (!isset_skills)
        throw new Thrift.Protocol.TProtocolException(Thrift.Protocol.TProtocolException.INVALID_DATA);
    }

    public void Write(Thrift.Protocol.TProtocol oprot)
    {
      Thrift.Protocol.TStruct struc = new Thrift.Protocol.TStruct("CharacterDefault");
      oprot.WriteStructBegin(struc);
      Thrift.Protocol.TField field = new Thrift.Protocol.TField();
      field.Name = "characterId";
      field.Type = Thrift.Protocol.TType.String;
      field.ID = 1;
      oprot.WriteFieldBegin(field);
      oprot.WriteString(CharacterId);
      oprot.WriteFieldEnd();
      field.Name = "activeSkillIds";
      field.Type = Thrift.Protocol.TType.List;
      field.ID = 2;
      oprot.WriteFieldBegin(field);
      {
        // Both lists must be non-null here, because their Count feeds the list header and their
        // enumeration drives the element loop.
        oprot.WriteListBegin(new Thrift.Protocol.TList(Thrift.Protocol.TType.String, ActiveSkillIds.Count));
        foreach (string _iter262 in ActiveSkillIds)
        {
          oprot.WriteString(_iter262);
        }
        oprot.WriteListEnd();
      }
      oprot.WriteFieldEnd();
      field.Name = "skills";
      field.Type = Thrift.Protocol.TType.List;
      field.ID = 3;
      oprot.WriteFieldBegin(field);
      {
        oprot.WriteListBegin(new Thrift.Protocol.TList(Thrift.Protocol.TType.String, Skills.Count));
        foreach (string _iter263 in Skills)
        {
          oprot.WriteString(_iter263);
        }
        oprot.WriteListEnd();
      }
      oprot.WriteFieldEnd();
      // The stop marker after field 3 is what ends Read's loop on the receiving side.
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    public override string ToString()
    {
      System.Text.StringBuilder __sb = new System.Text.StringBuilder("CharacterDefault(");
      __sb.Append("CharacterId: ");
      __sb.Append(CharacterId);
      __sb.Append(",ActiveSkillIds: ");
      __sb.Append(ActiveSkillIds);
      __sb.Append(",Skills: ");
      __sb.Append(Skills);
      __sb.Append(")");
      return __sb.ToString();
    }
  }

}
