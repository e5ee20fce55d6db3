/*
 * Describes a reward as a Thrift struct: required type, ID and value (fields 1 to 3), an optional
 * list of RewardSituation values (field 4) and an optional nested CharacterState (field 5). Read
 * casts the enum fields from I32, decodes the character state through CharacterState.Read, and
 * throws after the struct ends if any required field is missing. Write mirrors this and emits
 * optional fields only when they are non-null and flagged. MainSituation reduces the situation
 * list to one value for callers that need a single case.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Thrift;
using Thrift.Protocol;

using System.Linq;
using TaltaDor.DataModel;

namespace TaltaDor.Profile {
  [Serializable]
  public class Reward : TAbstractBase, TBase {

    /// <summary>
    /// Fields 1 to 3 are auto-properties without isset flags and are always written.
    /// </summary>
    public RewardType RewardType { get; set; }

    public string RewardId { get; set; }

    public int RewardValue { get; set; }

    private List<RewardSituation> _situation;
    public List<RewardSituation> Situation {
      get {
        return _situation;
      }
      // Any assignment raises __isset.situation; a null list is still omitted by Write.
      set {
        __isset.situation = true;
        this._situation = value;
      }
    }

    private CharacterState _characterState;
    public CharacterState CharacterState {
      get {
        return _characterState;
      }
      set {
        __isset.characterState = true;
        this._characterState = value;
      }
    }

		/// <summary>
		/// Returns the first listed situation, or NewSuitHigherRarity when the list is null or
		/// empty; a list of [NewChar, NewSuitHigherRarity] yields NewChar.
		/// </summary>
		public RewardSituation MainSituation {
			get {
				var situationType = RewardSituation.NewSuitHigherRarity;
				if (Situation != null && Situation.Count > 0) {
					situationType = Situation [0];
				}
				return situationType;
			}
		}

    /// <summary>
    /// Raised by the Situation and CharacterState setters and read by Write; clearing a flag keeps
    /// that field out of the next Write.
    /// </summary>
    public Isset __isset;
    [Serializable]
    public struct Isset {
      public bool situation;
      public bool characterState;
    }

    public Reward() {
    }

    public Reward(TaltaDor.DataModel.RewardType rewardType, string rewardId, int rewardValue) : this()
    {
      this.RewardType = rewardType;
      this.RewardId = rewardId;
      this.RewardValue = rewardValue;
    }

    public void Read (TProtocol iprot) {
      bool isset_rewardType = false;
      bool isset_rewardId = false;
      bool isset_rewardValue = false;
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
              // The cast has no range check, so an integer with no named RewardType member is kept
              // as it is.
              RewardType = (TaltaDor.DataModel.RewardType)iprot.ReadI32();
              isset_rewardType = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 2:
            if (field.Type == TType.String) {
              RewardId = iprot.ReadString();
              isset_rewardId = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 3:
            if (field.Type == TType.I32) {
              RewardValue = iprot.ReadI32();
              isset_rewardValue = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 4:
            if (field.Type == TType.List) {
              {
                // A new list replaces any earlier one, and each element is read as an I32 and
                // cast, with no check that the value names a member.
                Situation = new List<RewardSituation>();
                TList _list0 = iprot.ReadListBegin();
                for( int _i1 = 0; _i1 < _list0.Count; ++_i1)
                {
                  // The NewChar initial value is overwritten by the read on the next line.
                  RewardSituation _elem2 = RewardSituation.NewChar;
                  _elem2 = (RewardSituation)iprot.ReadI32();
                  Situation.Add(_elem2);
                }
                iprot.ReadListEnd();
              }
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 5:
            if (field.Type == TType.Struct) {
              // The setter raises __isset.characterState before the read; a nested state missing
              // its required fields makes CharacterState.Read throw out of this Read.
              CharacterState = new CharacterState();
              CharacterState.Read(iprot);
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
      // Required fields are checked only after the struct is consumed, so fields read earlier stay
      // assigned when this throws.
      if (!isset_rewardType)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_rewardId)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_rewardValue)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
    }

    public void Write(TProtocol oprot) {
      TStruct struc = new TStruct("Reward");
      oprot.WriteStructBegin(struc);
      TField field = new TField();
      field.Name = "rewardType";
      field.Type = TType.I32;
      field.ID = 1;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32((int)RewardType);
      oprot.WriteFieldEnd();
      field.Name = "rewardId";
      field.Type = TType.String;
      field.ID = 2;
      oprot.WriteFieldBegin(field);
      oprot.WriteString(RewardId);
      oprot.WriteFieldEnd();
      field.Name = "rewardValue";
      field.Type = TType.I32;
      field.ID = 3;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32(RewardValue);
      oprot.WriteFieldEnd();
      // Situations go out as their integer enum values, in list order.
      if (Situation != null && __isset.situation) {
        field.Name = "situation";
        field.Type = TType.List;
        field.ID = 4;
        oprot.WriteFieldBegin(field);
        {
          oprot.WriteListBegin(new TList(TType.I32, Situation.Count));
          foreach (RewardSituation _iter3 in Situation)
          {
            oprot.WriteI32((int)_iter3);
          }
          oprot.WriteListEnd();
        }
        oprot.WriteFieldEnd();
      }
      // CharacterState.Write needs a non-null ActiveSkillIds, so any state assigned here must have
      // that list set.
      if (CharacterState != null && __isset.characterState) {
        field.Name = "characterState";
        field.Type = TType.Struct;
        field.ID = 5;
        oprot.WriteFieldBegin(field);
        CharacterState.Write(oprot);
        oprot.WriteFieldEnd();
      }
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    /// <summary>
    /// The situation list prints as its type name through List.ToString, while the character state
    /// is expanded through its own ToString.
    /// </summary>
    public override string ToString() {
      StringBuilder __sb = new StringBuilder("Reward(");
      __sb.Append("RewardType: ");
      __sb.Append(this.RewardType);
      __sb.Append(",RewardId: ");
      __sb.Append(this.RewardId);
      __sb.Append(",RewardValue: ");
      __sb.Append(this.RewardValue);
      __sb.Append(",Situation: ");
      __sb.Append(this.Situation);
      __sb.Append(",CharacterState: ");
      __sb.Append(this.CharacterState == null ? "<null>" : this.CharacterState.ToString());
      __sb.Append(")");
      return __sb.ToString();
    }
  }

}
