/*
 * Holds one pairing of a source and a target character class with a damage multiplier, and moves
 * it to and from a Thrift protocol. Read walks the incoming fields by ID until the stop marker,
 * storing each one whose wire type matches and skipping the rest. It then throws INVALID_DATA if
 * any of the three fields never arrived. Write emits all three in ID order and closes with a stop
 * marker, so its own output passes Read's checks.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Thrift;
using Thrift.Protocol;

namespace TaltaDor.DataModel {
  [Serializable]
  public class AffinityRelationship : TAbstractBase, TBase {

    public CharacterClass SourceAffinity { get; set; }

    public CharacterClass TargetAffinity { get; set; }

    public double DamageMultiplier { get; set; }

    public AffinityRelationship() {
    }

    /// <summary>
    /// Unknown IDs and fields of an unexpected type are skipped rather than failing, so a stream
    /// with extra fields still parses. A required field sent with the wrong type leaves its flag
    /// false and triggers the exception at the end.
    /// </summary>
    public void Read (TProtocol iprot) {
      bool isset_sourceAffinity = false;
      bool isset_targetAffinity = false;
      bool isset_damageMultiplier = false;
      TField field;
      iprot.ReadStructBegin();
      while (true) {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) {
          break;
        }
        switch (field.ID) {
          case 1:
            if (field.Type == TType.I32) {
              // The raw integer is cast without a range check, so a value that matches no
              // CharacterClass member is kept as a plain number.
              SourceAffinity = (CharacterClass)iprot.ReadI32();
              isset_sourceAffinity = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 2:
            if (field.Type == TType.I32) {
              TargetAffinity = (CharacterClass)iprot.ReadI32();
              isset_targetAffinity = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 3:
            if (field.Type == TType.Double) {
              DamageMultiplier = iprot.ReadDouble();
              isset_damageMultiplier = true;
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
      // The checks run after ReadStructEnd, so when one throws, the whole struct, stop marker
      // included, has already been consumed.
      if (!isset_sourceAffinity)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_targetAffinity)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_damageMultiplier)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
    }

    /// <summary>
    /// None of the fields is optional, so each call writes all three. One TField object is reused,
    /// with its name, type and ID reset before each WriteFieldBegin.
    /// </summary>
    public void Write(TProtocol oprot) {
      TStruct struc = new TStruct("AffinityRelationship");
      oprot.WriteStructBegin(struc);
      TField field = new TField();
      field.Name = "sourceAffinity";
      field.Type = TType.I32;
      field.ID = 1;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32((int)SourceAffinity);
      oprot.WriteFieldEnd();
      field.Name = "targetAffinity";
      field.Type = TType.I32;
      field.ID = 2;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32((int)TargetAffinity);
      oprot.WriteFieldEnd();
      field.Name = "damageMultiplier";
      field.Type = TType.Double;
      field.ID = 3;
      oprot.WriteFieldBegin(field);
      oprot.WriteDouble(DamageMultiplier);
      oprot.WriteFieldEnd();
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    public override string ToString() {
      StringBuilder __sb = new StringBuilder("AffinityRelationship(");
      __sb.Append("SourceAffinity: ");
      __sb.Append(this.SourceAffinity);
      __sb.Append(",TargetAffinity: ");
      __sb.Append(this.TargetAffinity);
      __sb.Append(",DamageMultiplier: ");
      __sb.Append(this.DamageMultiplier);
      __sb.Append(")");
      return __sb.ToString();
    }
  }
}
