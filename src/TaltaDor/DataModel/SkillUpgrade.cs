/*
 * Holds one record of three required fields, a string FeederSkillId and two lists, and moves it to
 * and from a Thrift protocol. Read walks the incoming fields in whatever order they arrive, keeps
 * those whose id and wire type match, skips the rest, and throws when any of the three never
 * arrived. Write always emits all three in id order, followed by a stop marker. A record written
 * by Write therefore passes Read, as long as neither list is null when Write runs.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Thrift;
using Thrift.Protocol;

namespace TaltaDor.DataModel {
  [Serializable]
  public class SkillUpgrade : TAbstractBase, TBase {

    public string FeederSkillId { get; set; }

    public List<string> SkillProgression { get; set; }

    public List<int> Iso8Cost { get; set; }

    public SkillUpgrade() {
    }

    /// <summary>
    /// Each isset_ flag turns true only when its field came with the expected wire type, so a field
    /// sent with the wrong type counts as missing and ends in the throw below.
    /// </summary>
    public void Read (TProtocol iprot) {
      bool isset_feederSkillId = false;
      bool isset_skillProgression = false;
      bool isset_iso8Cost = false;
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
              FeederSkillId = iprot.ReadString();
              isset_feederSkillId = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 2:
            if (field.Type == TType.List) {
              {
                // A fresh list is made on each occurrence, so if field 2 shows up twice the later
                // one replaces the earlier rather than extending it.
                SkillProgression = new List<string>();
                TList _list0 = iprot.ReadListBegin();
                for( int _i1 = 0; _i1 < _list0.Count; ++_i1)
                {
                  string _elem2 = null;
                  _elem2 = iprot.ReadString();
                  SkillProgression.Add(_elem2);
                }
                iprot.ReadListEnd();
              }
              isset_skillProgression = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 3:
            if (field.Type == TType.List) {
              {
                Iso8Cost = new List<int>();
                TList _list3 = iprot.ReadListBegin();
                for( int _i4 = 0; _i4 < _list3.Count; ++_i4)
                {
                  int _elem5 = 0;
                  _elem5 = iprot.ReadI32();
                  Iso8Cost.Add(_elem5);
                }
                iprot.ReadListEnd();
              }
              isset_iso8Cost = true;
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
      // The checks run only after the stop marker, so the properties already read stay set on this
      // object even when the exception is thrown.
      if (!isset_feederSkillId)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_skillProgression)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_iso8Cost)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
    }

    public void Write(TProtocol oprot) {
      TStruct struc = new TStruct("SkillUpgrade");
      oprot.WriteStructBegin(struc);
      TField field = new TField();
      field.Name = "feederSkillId";
      field.Type = TType.String;
      field.ID = 1;
      oprot.WriteFieldBegin(field);
      oprot.WriteString(FeederSkillId);
      oprot.WriteFieldEnd();
      field.Name = "skillProgression";
      field.Type = TType.List;
      field.ID = 2;
      oprot.WriteFieldBegin(field);
      {
        // The list header carries the element type and Count ahead of the elements; Count is read
        // here, so SkillProgression must not be null.
        oprot.WriteListBegin(new TList(TType.String, SkillProgression.Count));
        foreach (string _iter0 in SkillProgression)
        {
          oprot.WriteString(_iter0);
        }
        oprot.WriteListEnd();
      }
      oprot.WriteFieldEnd();
      field.Name = "iso8Cost";
      field.Type = TType.List;
      field.ID = 3;
      oprot.WriteFieldBegin(field);
      {
        oprot.WriteListBegin(new TList(TType.I32, Iso8Cost.Count));
        foreach (int _iter1 in Iso8Cost)
        {
          oprot.WriteI32(_iter1);
        }
        oprot.WriteListEnd();
      }
      oprot.WriteFieldEnd();
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    public override string ToString() {
      StringBuilder __sb = new StringBuilder("SkillUpgrade(");
      __sb.Append("FeederSkillId: ");
      __sb.Append(this.FeederSkillId);
      __sb.Append(",SkillProgression: ");
      // List<T>.ToString gives the type name, so both lists print as that name rather than as
      // their elements.
      __sb.Append(this.SkillProgression);
      __sb.Append(",Iso8Cost: ");
      __sb.Append(this.Iso8Cost);
      __sb.Append(")");
      return __sb.ToString();
    }
  }
}
