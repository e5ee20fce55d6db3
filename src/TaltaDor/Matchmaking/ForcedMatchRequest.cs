/*
 * Requests a specific match as a Thrift struct with three required fields: planet id and mission
 * id as strings, and a 16-bit boost. A constructor fills all three. Write always emits them in id
 * order 1 to 3. Read accepts any order, skips unknown or mistyped fields, and throws INVALID_DATA
 * after the struct end if any field is missing.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Thrift;
using Thrift.Protocol;

namespace TaltaDor.Matchmaking {
  [Serializable]
  public class ForcedMatchRequest : TAbstractBase, TBase {

    public string PlanetId { get; set; }

    public string MissionId { get; set; }

    public short Boost { get; set; }

    public ForcedMatchRequest() {
    }

    /// <summary>
    /// Sets all three required fields in one call, leaving the instance ready for Write.
    /// </summary>
    public ForcedMatchRequest(string planetId, string missionId, short boost) : this() {
      this.PlanetId = planetId;
      this.MissionId = missionId;
      this.Boost = boost;
    }

    /// <summary>
    /// Each isset_ local becomes true only when its field arrives with the expected type. A Boost
    /// sent as I32, for example, is skipped and the read then fails.
    /// </summary>
    public void Read (TProtocol iprot) {
      bool isset_planetId = false;
      bool isset_missionId = false;
      bool isset_boost = false;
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
              MissionId = iprot.ReadString();
              isset_missionId = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          // Boost travels as I16, so it is limited to -32768..32767.
          case 3:
            if (field.Type == TType.I16) {
              Boost = iprot.ReadI16();
              isset_boost = true;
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
      // These checks run after ReadStructEnd, so when one throws the protocol has already consumed
      // the whole struct.
      if (!isset_planetId)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_missionId)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_boost)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
    }

    /// <summary>
    /// Writes every field on each call. PlanetId and MissionId should be non-null, because no
    /// checks precede their WriteString calls.
    /// </summary>
    public void Write(TProtocol oprot) {
      TStruct struc = new TStruct("ForcedMatchRequest");
      oprot.WriteStructBegin(struc);
      TField field = new TField();
      field.Name = "planetId";
      field.Type = TType.String;
      field.ID = 1;
      oprot.WriteFieldBegin(field);
      oprot.WriteString(PlanetId);
      oprot.WriteFieldEnd();
      field.Name = "missionId";
      field.Type = TType.String;
      field.ID = 2;
      oprot.WriteFieldBegin(field);
      oprot.WriteString(MissionId);
      oprot.WriteFieldEnd();
      field.Name = "boost";
      field.Type = TType.I16;
      field.ID = 3;
      oprot.WriteFieldBegin(field);
      oprot.WriteI16(Boost);
      oprot.WriteFieldEnd();
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    /// <summary>
    /// Append writes null strings as nothing, so an unset id appears as an empty value after its
    /// label.
    /// </summary>
    public override string ToString() {
      StringBuilder __sb = new StringBuilder("ForcedMatchRequest(");
      __sb.Append("PlanetId: ");
      __sb.Append(this.PlanetId);
      __sb.Append(",MissionId: ");
      __sb.Append(this.MissionId);
      __sb.Append(",Boost: ");
      __sb.Append(this.Boost);
      __sb.Append(")");
      return __sb.ToString();
    }
  }
}
