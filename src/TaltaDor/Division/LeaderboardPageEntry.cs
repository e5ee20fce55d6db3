/*
 * Holds one leaderboard row as it travels on the wire: name, rank, score and promotion status, all
 * four required. Read fills them from fields 1 to 4 in any order. It throws INVALID_DATA after the
 * struct if any is missing or came with the wrong type. Write always sends all four.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Thrift;
using Thrift.Protocol;

namespace TaltaDor.Division {
  [Serializable]
  public class LeaderboardPageEntry : TAbstractBase, TBase {

    public string Name { get; set; }

    public int Rank { get; set; }

    /// <summary>
    /// Field 3, sent as a Thrift double, so fractional scores survive the round trip.
    /// </summary>
    public double Score { get; set; }

    /// <summary>
    /// Field 4, carried as its int value. No range check is made, so an int outside None, Promote
    /// and Demote decodes into an unnamed PromotionStatus value.
    /// </summary>
    public PromotionStatus PromotionStatus { get; set; }

    /// <summary>
    /// Kind of leaderboard row; not sent, so rows from the server are Normal. LeaderboardRow draws
    /// the bar kinds, which nothing sets.
    /// </summary>
    public enum RowType {
      Normal,
      PromoteBar,
      DemoteBar,
    }

    /// <summary>
    /// Left out of Read, Write and ToString, so two rows that differ only here print and serialize
    /// the same.
    /// </summary>
    public RowType rowType;

    public LeaderboardPageEntry() {
    }

    public void Read (TProtocol iprot) {
      bool isset_name = false;
      bool isset_rank = false;
      bool isset_score = false;
      // One flag per field; each becomes true only when its field arrives with the expected type.
      bool isset_promotionStatus = false;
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
              Name = iprot.ReadString();
              isset_name = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 2:
            if (field.Type == TType.I32) {
              Rank = iprot.ReadI32();
              isset_rank = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 3:
            if (field.Type == TType.Double) {
              Score = iprot.ReadDouble();
              isset_score = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 4:
            if (field.Type == TType.I32) {
              // A plain cast: for example, a wire value of 5 yields (PromotionStatus)5, which
              // matches none of the named members.
              PromotionStatus = (PromotionStatus)iprot.ReadI32();
              isset_promotionStatus = true;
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
      // Checked only after ReadStructEnd, so fields may arrive in any order; any one missing
      // throws the same INVALID_DATA.
      if (!isset_name)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_rank)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_score)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_promotionStatus)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
    }

    public void Write(TProtocol oprot) {
      TStruct struc = new TStruct("LeaderboardPageEntry");
      oprot.WriteStructBegin(struc);
      TField field = new TField();
      field.Name = "name";
      field.Type = TType.String;
      field.ID = 1;
      oprot.WriteFieldBegin(field);
      oprot.WriteString(Name);
      oprot.WriteFieldEnd();
      field.Name = "rank";
      field.Type = TType.I32;
      field.ID = 2;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32(Rank);
      oprot.WriteFieldEnd();
      field.Name = "score";
      field.Type = TType.Double;
      field.ID = 3;
      oprot.WriteFieldBegin(field);
      oprot.WriteDouble(Score);
      oprot.WriteFieldEnd();
      field.Name = "promotionStatus";
      field.Type = TType.I32;
      field.ID = 4;
      oprot.WriteFieldBegin(field);
      // Cast back to int, so an unnamed value read in is written out unchanged.
      oprot.WriteI32((int)PromotionStatus);
      oprot.WriteFieldEnd();
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    public override string ToString() {
      StringBuilder __sb = new StringBuilder("LeaderboardPageEntry(");
      __sb.Append("Name: ");
      __sb.Append(this.Name);
      __sb.Append(",Rank: ");
      __sb.Append(this.Rank);
      __sb.Append(",Score: ");
      __sb.Append(this.Score);
      __sb.Append(",PromotionStatus: ");
      __sb.Append(this.PromotionStatus);
      __sb.Append(")");
      return __sb.ToString();
    }
  }
}
