/*
 * Represents one entity by a 16-bit id, a skin id, a stamina count and a Position. Read requires
 * all four fields, builds the Position through its own Read on the same stream, and throws
 * INVALID_DATA after the struct if any field is missing or mistyped. Write sends all four in id
 * order with no presence checks, so every property must hold a usable value first.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Thrift;
using Thrift.Protocol;

namespace TaltaDor.Game {
  [Serializable]
  public class Entity : TAbstractBase, TBase {

    public short Id { get; set; }

    public string SkinId { get; set; }

    public int Stamina { get; set; }

    public Position Position { get; set; }

    public Entity() {
    }

    public void Read (TProtocol iprot) {
      bool isset_id = false;
      bool isset_skinId = false;
      bool isset_stamina = false;
      bool isset_position = false;
      TField field;
      iprot.ReadStructBegin();
      while (true) {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) {
          break;
        }
        switch (field.ID) {
          case 1:
            if (field.Type == TType.I16) {
              // The wire type must be I16. An id sent as I32 is skipped and then fails the
              // isset_id check.
              Id = iprot.ReadI16();
              isset_id = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 2:
            if (field.Type == TType.String) {
              SkinId = iprot.ReadString();
              isset_skinId = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 3:
            if (field.Type == TType.I32) {
              Stamina = iprot.ReadI32();
              isset_stamina = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 4:
            if (field.Type == TType.Struct) {
              // A new Position is built for each occurrence of field 4, so a repeated field
              // replaces the earlier one. An error inside Position.Read propagates before this
              // struct's own checks run.
              Position = new Position();
              Position.Read(iprot);
              isset_position = true;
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
      if (!isset_id)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_skinId)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_stamina)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_position)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
    }

    public void Write(TProtocol oprot) {
      TStruct struc = new TStruct("Entity");
      oprot.WriteStructBegin(struc);
      TField field = new TField();
      field.Name = "id";
      field.Type = TType.I16;
      field.ID = 1;
      oprot.WriteFieldBegin(field);
      // Id and Stamina are value types, so unassigned ones go out as 0 and still pass the
      // receiver's required checks.
      oprot.WriteI16(Id);
      oprot.WriteFieldEnd();
      field.Name = "skinId";
      field.Type = TType.String;
      field.ID = 2;
      oprot.WriteFieldBegin(field);
      oprot.WriteString(SkinId);
      oprot.WriteFieldEnd();
      field.Name = "stamina";
      field.Type = TType.I32;
      field.ID = 3;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32(Stamina);
      oprot.WriteFieldEnd();
      field.Name = "position";
      field.Type = TType.Struct;
      field.ID = 4;
      oprot.WriteFieldBegin(field);
      // Position is called without a null test, so an Entity whose Position was never assigned
      // throws NullReferenceException here.
      Position.Write(oprot);
      oprot.WriteFieldEnd();
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    public override string ToString() {
      StringBuilder __sb = new StringBuilder("Entity(");
      __sb.Append("Id: ");
      __sb.Append(this.Id);
      __sb.Append(",SkinId: ");
      __sb.Append(this.SkinId);
      __sb.Append(",Stamina: ");
      __sb.Append(this.Stamina);
      __sb.Append(",Position: ");
      // Only Position gets a <null> placeholder; a null SkinId appends nothing.
      __sb.Append(this.Position == null ? "<null>" : this.Position.ToString());
      __sb.Append(")");
      return __sb.ToString();
    }
  }
}
