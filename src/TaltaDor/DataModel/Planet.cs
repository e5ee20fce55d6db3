/*
 * Holds one planet's record and converts it to and from a Thrift protocol stream. Read takes
 * fields by numeric ID until the stop marker, skips unknown or wrongly typed ones, and then
 * requires that all six fields arrived. Write emits all six with the same IDs and wire types, so
 * what Write produces, Read accepts. ToString gives a one-line text form.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Thrift;
using Thrift.Protocol;

namespace TaltaDor.DataModel {
  [Serializable]
  public class Planet : TAbstractBase, TBase {

    public string PlanetName { get; set; }

    public string Name { get; set; }

    public string Description { get; set; }

    public string IconAtlas { get; set; }

    public string IconSprite { get; set; }

    /// <summary>
    /// Carried on the wire as a 32-bit integer in field 7 and cast to and from the enum without a
    /// range check, so numbers with no named member pass through unchanged.
    /// </summary>
    public CharacterClass PreferCharacterClass { get; set; }

    public Planet() {
    }

    /// <summary>
    /// The local flags record which required fields arrived. A field that appears twice overwrites
    /// the earlier value. The checks run only after ReadStructEnd, so the whole struct is consumed
    /// before a missing field is reported.
    /// </summary>
    public void Read (TProtocol iprot) {
      bool isset_planetName = false;
      bool isset_name = false;
      bool isset_description = false;
      bool isset_iconAtlas = false;
      bool isset_iconSprite = false;
      bool isset_preferCharacterClass = false;
      TField field;
      iprot.ReadStructBegin();
      while (true) {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) {
          break;
        }
        // IDs 2 to 7 map to the properties. A known ID with an unexpected wire type is skipped
        // like an unknown one, which leaves its flag false and fails the checks below.
        switch (field.ID) {
          case 2:
            if (field.Type == TType.String) {
              PlanetName = iprot.ReadString();
              isset_planetName = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 3:
            if (field.Type == TType.String) {
              Name = iprot.ReadString();
              isset_name = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 4:
            if (field.Type == TType.String) {
              Description = iprot.ReadString();
              isset_description = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 5:
            if (field.Type == TType.String) {
              IconAtlas = iprot.ReadString();
              isset_iconAtlas = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 6:
            if (field.Type == TType.String) {
              IconSprite = iprot.ReadString();
              isset_iconSprite = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 7:
            if (field.Type == TType.I32) {
              PreferCharacterClass = (CharacterClass)iprot.ReadI32();
              isset_preferCharacterClass = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          // Skipping unknown IDs lets data with extra fields still read.
          default:
            TProtocolUtil.Skip(iprot, field.Type);
            break;
        }
        iprot.ReadFieldEnd();
      }
      iprot.ReadStructEnd();
      // A missing required field throws INVALID_DATA, and the properties assigned before that stay
      // set on this instance.
      if (!isset_planetName)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_name)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_description)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_iconAtlas)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_iconSprite)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_preferCharacterClass)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
    }

    /// <summary>
    /// Writes every field unconditionally in ID order, reusing one TField whose name, type and ID
    /// are reset before each WriteFieldBegin. IDs and types must match Read, or Read would skip the
    /// values and then throw.
    /// </summary>
    public void Write(TProtocol oprot) {
      TStruct struc = new TStruct("Planet");
      oprot.WriteStructBegin(struc);
      TField field = new TField();
      field.Name = "planetName";
      field.Type = TType.String;
      field.ID = 2;
      oprot.WriteFieldBegin(field);
      oprot.WriteString(PlanetName);
      oprot.WriteFieldEnd();
      field.Name = "name";
      field.Type = TType.String;
      field.ID = 3;
      oprot.WriteFieldBegin(field);
      oprot.WriteString(Name);
      oprot.WriteFieldEnd();
      field.Name = "description";
      field.Type = TType.String;
      field.ID = 4;
      oprot.WriteFieldBegin(field);
      oprot.WriteString(Description);
      oprot.WriteFieldEnd();
      field.Name = "iconAtlas";
      field.Type = TType.String;
      field.ID = 5;
      oprot.WriteFieldBegin(field);
      oprot.WriteString(IconAtlas);
      oprot.WriteFieldEnd();
      field.Name = "iconSprite";
      field.Type = TType.String;
      field.ID = 6;
      oprot.WriteFieldBegin(field);
      oprot.WriteString(IconSprite);
      oprot.WriteFieldEnd();
      field.Name = "preferCharacterClass";
      field.Type = TType.I32;
      field.ID = 7;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32((int)PreferCharacterClass);
      oprot.WriteFieldEnd();
      // This stop marker is what ends Read's loop.
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    /// <summary>
    /// Null strings add nothing to the builder. The enum is appended through its ToString, which
    /// gives the member name or, for an unnamed value, the number.
    /// </summary>
    public override string ToString() {
      StringBuilder __sb = new StringBuilder("Planet(");
      __sb.Append("PlanetName: ");
      __sb.Append(this.PlanetName);
      __sb.Append(",Name: ");
      __sb.Append(this.Name);
      __sb.Append(",Description: ");
      __sb.Append(this.Description);
      __sb.Append(",IconAtlas: ");
      __sb.Append(this.IconAtlas);
      __sb.Append(",IconSprite: ");
      __sb.Append(this.IconSprite);
      __sb.Append(",PreferCharacterClass: ");
      __sb.Append(this.PreferCharacterClass);
      __sb.Append(")");
      return __sb.ToString();
    }
  }
}
