/*
 * Describes one notification as a Thrift struct: a required sender string (field 1), a required
 * 64-bit timestamp (field 2) and an optional nested Reward (field 3). Read passes field 3 to
 * Reward.Read on a fresh instance and throws after the struct ends if either required field is
 * missing. Write nests the reward through Reward.Write only when it is non-null and flagged.
 * GetNotificationsResponse reads, writes and prints lists of these.
 */
using System;
using System.Text;
using Thrift;
using Thrift.Protocol;

namespace TaltaDor.Profile {
  [Serializable]
  public class Notification : TAbstractBase, TBase {

    /// <summary>
    /// From and Timestamp are required fields with no isset flag; Write sends both unconditionally,
    /// whatever their values.
    /// </summary>
    public string From { get; set; }

    public long Timestamp { get; set; }

    private Reward _reward;
    public Reward Reward {
      get {
        return _reward;
      }
      // Any assignment raises the flag, but Write still skips field 3 while Reward is null.
      set {
        __isset.reward = true;
        this._reward = value;
      }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset {
      public bool reward;
    }

    public Notification() {
    }

    public Notification(string from, long timestamp) : this()
    {
      this.From = from;
      this.Timestamp = timestamp;
    }

    /// <summary>
    /// The debug form labels the field Rewards and prints the reward through Reward.ToString, which
    /// includes the text of any nested CharacterState.
    /// </summary>
    public string ToDebugString() {
      StringBuilder __sb = new StringBuilder("Notification(");
      __sb.Append("From: ");
      __sb.Append(this.From);
      __sb.Append(",Timestamp: ");
      __sb.Append(this.Timestamp);
      __sb.Append(",Rewards: ");
      __sb.Append(this.Reward == null ? "<null>" : this.Reward.ToString());
      __sb.Append(")");
      return __sb.ToString();
    }

    public void Read (TProtocol iprot) {
      bool isset_from = false;
      bool isset_timestamp = false;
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
              From = iprot.ReadString();
              isset_from = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 2:
            if (field.Type == TType.I64) {
              Timestamp = iprot.ReadI64();
              isset_timestamp = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 3:
            if (field.Type == TType.Struct) {
              // The setter raises __isset.reward before Reward.Read fills the object, so a decoded
              // reward is sent again by a later Write.
              Reward = new Reward();
              Reward.Read(iprot);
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
      // Both checks run after ReadStructEnd; a mistyped field was skipped earlier, so it also
      // counts as missing here.
      if (!isset_from)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_timestamp)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
    }

    public void Write(TProtocol oprot) {
      TStruct struc = new TStruct("Notification");
      oprot.WriteStructBegin(struc);
      TField field = new TField();
      field.Name = "from";
      field.Type = TType.String;
      field.ID = 1;
      oprot.WriteFieldBegin(field);
      oprot.WriteString(From);
      oprot.WriteFieldEnd();
      field.Name = "timestamp";
      field.Type = TType.I64;
      field.ID = 2;
      oprot.WriteFieldBegin(field);
      oprot.WriteI64(Timestamp);
      oprot.WriteFieldEnd();
      // A reward that is null or whose flag was cleared leaves field 3 out.
      if (Reward != null && __isset.reward) {
        field.Name = "reward";
        field.Type = TType.Struct;
        field.ID = 3;
        oprot.WriteFieldBegin(field);
        Reward.Write(oprot);
        oprot.WriteFieldEnd();
      }
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    public override string ToString() {
      StringBuilder __sb = new StringBuilder("Notification(");
      __sb.Append("From: ");
      __sb.Append(this.From);
      __sb.Append(",Timestamp: ");
      __sb.Append(this.Timestamp);
      __sb.Append(",Reward: ");
      __sb.Append(this.Reward == null ? "<null>" : this.Reward.ToString());
      __sb.Append(")");
      return __sb.ToString();
    }
  }

}
