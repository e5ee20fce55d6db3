/*
 * Holds one entry of mission progress as a Thrift struct of eight required fields: planet and
 * season ids, a mastery level, the player's wins and the wins required, locked and boss-planet
 * flags, and an EP multiplier. Read walks the incoming fields by id, keeps each one whose wire
 * type matches, skips the rest and, once the struct ends, throws INVALID_DATA if any of the eight
 * was not kept. Write emits all eight in id order with the same ids and types Read expects.
 * Profile reads and writes these entries as the values of its missionProgress map.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Thrift;
using Thrift.Protocol;

namespace TaltaDor.Profile {
  [Serializable]
  public class MissionProgress : TAbstractBase, TBase {

    public string PlanetId { get; set; }

    public string SeasonId { get; set; }

    public int MasteryLevel { get; set; }

    public int PlayerWins { get; set; }

    public int WinsRequired { get; set; }

    public bool Locked { get; set; }

    public bool IsBossPlanet { get; set; }

    public double EpMultiplier { get; set; }

    public MissionProgress() {
    }

    /// <summary>
    /// One flag per field, local to this call: the properties have no presence flags, and a value
    /// such as 0 or false looks the same whether it was sent or defaulted, so these locals are the
    /// only record of which fields arrived.
    /// </summary>
    public void Read (TProtocol iprot) {
      bool isset_planetId = false;
      bool isset_seasonId = false;
      bool isset_masteryLevel = false;
      bool isset_playerWins = false;
      bool isset_winsRequired = false;
      bool isset_locked = false;
      bool isset_isBossPlanet = false;
      bool isset_epMultiplier = false;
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
              PlanetId = iprot.ReadString();
              isset_planetId = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 2:
            if (field.Type == TType.String) {
              SeasonId = iprot.ReadString();
              isset_seasonId = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          // Levels and win counts arrive as signed 32-bit values and are stored as read; nothing
          // here checks that they are non-negative or that PlayerWins stays at or below
          // WinsRequired.
          case 3:
            if (field.Type == TType.I32) {
              MasteryLevel = iprot.ReadI32();
              isset_masteryLevel = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 4:
            if (field.Type == TType.I32) {
              PlayerWins = iprot.ReadI32();
              isset_playerWins = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 5:
            if (field.Type == TType.I32) {
              WinsRequired = iprot.ReadI32();
              isset_winsRequired = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 6:
            if (field.Type == TType.Bool) {
              Locked = iprot.ReadBool();
              isset_locked = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 7:
            if (field.Type == TType.Bool) {
              IsBossPlanet = iprot.ReadBool();
              isset_isBossPlanet = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          // A multiplier sent as any type other than Double, such as an I32, is skipped, and the
          // missing flag then makes Read throw.
          case 8:
            if (field.Type == TType.Double) {
              EpMultiplier = iprot.ReadDouble();
              isset_epMultiplier = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          // Ids outside 1 to 8 are skipped with their payload, so the stream stays aligned for the
          // next field.
          default:
            TProtocolUtil.Skip(iprot, field.Type);
            break;
        }
        iprot.ReadFieldEnd();
      }
      iprot.ReadStructEnd();
      // Checked in id order after the whole struct has been consumed; the first missing field
      // throws, and properties read before it keep their new values.
      if (!isset_planetId)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_seasonId)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_masteryLevel)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_playerWins)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_winsRequired)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_locked)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_isBossPlanet)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_epMultiplier)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
    }

    /// <summary>
    /// Every field is written with no presence or null check, unlike the optional fields of other
    /// structs here; the ids and types must stay in step with the cases in Read.
    /// </summary>
    public void Write(TProtocol oprot) {
      TStruct struc = new TStruct("MissionProgress");
      oprot.WriteStructBegin(struc);
      TField field = new TField();
      field.Name = "planetId";
      field.Type = TType.String;
      field.ID = 1;
      oprot.WriteFieldBegin(field);
      oprot.WriteString(PlanetId);
      oprot.WriteFieldEnd();
      field.Name = "seasonId";
      field.Type = TType.String;
      field.ID = 2;
      oprot.WriteFieldBegin(field);
      oprot.WriteString(SeasonId);
      oprot.WriteFieldEnd();
      field.Name = "masteryLevel";
      field.Type = TType.I32;
      field.ID = 3;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32(MasteryLevel);
      oprot.WriteFieldEnd();
      field.Name = "playerWins";
      field.Type = TType.I32;
      field.ID = 4;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32(PlayerWins);
      oprot.WriteFieldEnd();
      field.Name = "winsRequired";
      field.Type = TType.I32;
      field.ID = 5;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32(WinsRequired);
      oprot.WriteFieldEnd();
      field.Name = "locked";
      field.Type = TType.Bool;
      field.ID = 6;
      oprot.WriteFieldBegin(field);
      oprot.WriteBool(Locked);
      oprot.WriteFieldEnd();
      field.Name = "isBossPlanet";
      field.Type = TType.Bool;
      field.ID = 7;
      oprot.WriteFieldBegin(field);
      oprot.WriteBool(IsBossPlanet);
      oprot.WriteFieldEnd();
      field.Name = "epMultiplier";
      field.Type = TType.Double;
      field.ID = 8;
      oprot.WriteFieldBegin(field);
      oprot.WriteDouble(EpMultiplier);
      oprot.WriteFieldEnd();
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    /// <summary>
    /// Ints and doubles are appended with the current culture's number formatting.
    /// </summary>
    public override string ToString() {
      StringBuilder __sb = new StringBuilder("MissionProgress(");
      __sb.Append("PlanetId: ");
      __sb.Append(this.PlanetId);
      __sb.Append(",SeasonId: ");
      __sb.Append(this.SeasonId);
      __sb.Append(",MasteryLevel: ");
      __sb.Append(this.MasteryLevel);
      __sb.Append(",PlayerWins: ");
      __sb.Append(this.PlayerWins);
      __sb.Append(",WinsRequired: ");
      __sb.Append(this.WinsRequired);
      __sb.Append(",Locked: ");
      __sb.Append(this.Locked);
      __sb.Append(",IsBossPlanet: ");
      __sb.Append(this.IsBossPlanet);
      __sb.Append(",EpMultiplier: ");
      __sb.Append(this.EpMultiplier);
      __sb.Append(")");
      return __sb.ToString();
    }
  }
}
