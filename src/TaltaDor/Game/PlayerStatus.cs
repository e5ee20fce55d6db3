/*
 * Serializes and deserializes one player's in-game status as a Thrift struct with seven required
 * fields. Write always emits them in id order 1 to 7 and writes each squad member through
 * Entity.Write. Read accepts the fields in any order and skips unknown ids or fields with an
 * unexpected wire type. Only after the stop marker does it check that all seven fields arrived,
 * and it throws INVALID_DATA if any did not. PlayerState and the counters travel as plain
 * integers.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Thrift;
using Thrift.Protocol;

namespace TaltaDor.Game {
  [Serializable]
  public class PlayerStatus : TAbstractBase, TBase {

    public long PlayerId { get; set; }

    public PlayerState State { get; set; }

    public List<Entity> Squad { get; set; }

    public short ActiveMember { get; set; }

    public int DamageDone { get; set; }

    public int SkillDamageDone { get; set; }

    public int AutoDamageDone { get; set; }

    public PlayerStatus() {
    }

    /// <summary>
    /// Fills this existing instance in place. Each isset_ local records whether its field was read
    /// with the expected wire type. A field sent with any other type is skipped and then counts as
    /// missing.
    /// </summary>
    public void Read (TProtocol iprot) {
      bool isset_playerId = false;
      bool isset_state = false;
      bool isset_squad = false;
      bool isset_activeMember = false;
      bool isset_damageDone = false;
      bool isset_skillDamageDone = false;
      bool isset_autoDamageDone = false;
      TField field;
      iprot.ReadStructBegin();
      // Runs until the Stop field. If a field id appears twice, the later value overwrites the
      // earlier one.
      while (true) {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) {
          break;
        }
        switch (field.ID) {
          case 1:
            if (field.Type == TType.I64) {
              PlayerId = iprot.ReadI64();
              isset_playerId = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 2:
            if (field.Type == TType.I32) {
              // The cast accepts any int, so a value outside 1..5 still loads as a PlayerState
              // instead of raising an error.
              State = (PlayerState)iprot.ReadI32();
              isset_state = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 3:
            if (field.Type == TType.List) {
              {
                // A fresh list replaces any earlier Squad, so only the last list survives if field
                // 3 repeats.
                Squad = new List<Entity>();
                TList _list0 = iprot.ReadListBegin();
                // Reads exactly the count announced in the list header. Each element is a nested
                // struct decoded by Entity.Read, which must consume exactly one Entity so the
                // following fields stay aligned.
                for( int _i1 = 0; _i1 < _list0.Count; ++_i1)
                {
                  Entity _elem2 = new Entity();
                  _elem2 = new Entity();
                  _elem2.Read(iprot);
                  Squad.Add(_elem2);
                }
                iprot.ReadListEnd();
              }
              isset_squad = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 4:
            if (field.Type == TType.I16) {
              ActiveMember = iprot.ReadI16();
              isset_activeMember = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 5:
            if (field.Type == TType.I32) {
              DamageDone = iprot.ReadI32();
              isset_damageDone = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 6:
            if (field.Type == TType.I32) {
              SkillDamageDone = iprot.ReadI32();
              isset_skillDamageDone = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 7:
            if (field.Type == TType.I32) {
              AutoDamageDone = iprot.ReadI32();
              isset_autoDamageDone = true;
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
      // These checks run after ReadStructEnd, so even when one throws, the protocol has already
      // moved past this whole struct.
      if (!isset_playerId)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_state)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_squad)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_activeMember)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_damageDone)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_skillDamageDone)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_autoDamageDone)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
    }

    /// <summary>
    /// Writes all seven fields on every call, reusing one TField and relabelling its name, type and
    /// id before each header. Squad must be non-null, because its Count and its elements are read
    /// directly.
    /// </summary>
    public void Write(TProtocol oprot) {
      TStruct struc = new TStruct("PlayerStatus");
      oprot.WriteStructBegin(struc);
      TField field = new TField();
      field.Name = "playerId";
      field.Type = TType.I64;
      field.ID = 1;
      oprot.WriteFieldBegin(field);
      oprot.WriteI64(PlayerId);
      oprot.WriteFieldEnd();
      field.Name = "state";
      field.Type = TType.I32;
      field.ID = 2;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32((int)State);
      oprot.WriteFieldEnd();
      field.Name = "squad";
      field.Type = TType.List;
      field.ID = 3;
      oprot.WriteFieldBegin(field);
      {
        // The header gives the element type Struct and the count up front. Squad must therefore
        // keep the same size while it is being written, or the header and the body will disagree.
        oprot.WriteListBegin(new TList(TType.Struct, Squad.Count));
        foreach (Entity _iter0 in Squad)
        {
          _iter0.Write(oprot);
        }
        oprot.WriteListEnd();
      }
      oprot.WriteFieldEnd();
      field.Name = "activeMember";
      field.Type = TType.I16;
      field.ID = 4;
      oprot.WriteFieldBegin(field);
      oprot.WriteI16(ActiveMember);
      oprot.WriteFieldEnd();
      field.Name = "damageDone";
      field.Type = TType.I32;
      field.ID = 5;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32(DamageDone);
      oprot.WriteFieldEnd();
      field.Name = "skillDamageDone";
      field.Type = TType.I32;
      field.ID = 6;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32(SkillDamageDone);
      oprot.WriteFieldEnd();
      field.Name = "autoDamageDone";
      field.Type = TType.I32;
      field.ID = 7;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32(AutoDamageDone);
      oprot.WriteFieldEnd();
      // The stop marker ends the field sequence, and Read's loop needs it to exit.
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    /// <summary>
    /// Squad is passed to StringBuilder.Append(object), which prints the list's type name rather
    /// than its entities.
    /// </summary>
    public override string ToString() {
      StringBuilder __sb = new StringBuilder("PlayerStatus(");
      __sb.Append("PlayerId: ");
      __sb.Append(this.PlayerId);
      __sb.Append(",State: ");
      __sb.Append(this.State);
      __sb.Append(",Squad: ");
      __sb.Append(this.Squad);
      __sb.Append(",ActiveMember: ");
      __sb.Append(this.ActiveMember);
      __sb.Append(",DamageDone: ");
      __sb.Append(this.DamageDone);
      __sb.Append(",SkillDamageDone: ");
      __sb.Append(this.SkillDamageDone);
      __sb.Append(",AutoDamageDone: ");
      __sb.Append(this.AutoDamageDone);
      __sb.Append(")");
      return __sb.ToString();
    }
  }
}
