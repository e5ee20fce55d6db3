/*
 * Carries a gamer tag change as a Thrift struct of three required fields: the tag text, a language
 * string and a validate-only flag. Read fills the properties from a protocol and, once the struct
 * ends, throws INVALID_DATA if any of the three never arrived with its declared wire type. Write
 * emits all three under field ids 1 to 3, which must stay in step with the ids Read switches on,
 * and ToString renders them for logs.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Thrift;
using Thrift.Protocol;

namespace TaltaDor.Profile {
  [Serializable]
  public class GamerTagSetRequest : TAbstractBase, TBase {

    public string Text { get; set; }

    public string Lang { get; set; }

    public bool ValidateOnly { get; set; }

    public GamerTagSetRequest() {
    }

    /// <summary>
    /// Each isset_ local records that its field arrived with the right wire type; a field sent with
    /// another type is skipped, its flag stays false, and Read then throws.
    /// </summary>
    public void Read (TProtocol iprot) {
      bool isset_text = false;
      bool isset_lang = false;
      bool isset_validateOnly = false;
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
              Text = iprot.ReadString();
              isset_text = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 2:
            if (field.Type == TType.String) {
              Lang = iprot.ReadString();
              isset_lang = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 3:
            if (field.Type == TType.Bool) {
              ValidateOnly = iprot.ReadBool();
              isset_validateOnly = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          // Unknown field ids are skipped with their payload rather than rejected, so data
          // carrying ids beyond 3 still reads.
          default:
            TProtocolUtil.Skip(iprot, field.Type);
            break;
        }
        iprot.ReadFieldEnd();
      }
      iprot.ReadStructEnd();
      // The checks run only after ReadStructEnd, so the whole struct is consumed first; properties
      // already read stay set on the object even when a check throws.
      if (!isset_text)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_lang)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_validateOnly)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
    }

    public void Write(TProtocol oprot) {
      TStruct struc = new TStruct("GamerTagSetRequest");
      oprot.WriteStructBegin(struc);
      TField field = new TField();
      field.Name = "text";
      field.Type = TType.String;
      field.ID = 1;
      oprot.WriteFieldBegin(field);
      oprot.WriteString(Text);
      oprot.WriteFieldEnd();
      field.Name = "lang";
      field.Type = TType.String;
      field.ID = 2;
      oprot.WriteFieldBegin(field);
      oprot.WriteString(Lang);
      oprot.WriteFieldEnd();
      field.Name = "validateOnly";
      field.Type = TType.Bool;
      field.ID = 3;
      oprot.WriteFieldBegin(field);
      oprot.WriteBool(ValidateOnly);
      oprot.WriteFieldEnd();
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    public override string ToString() {
      StringBuilder __sb = new StringBuilder("GamerTagSetRequest(");
      __sb.Append("Text: ");
      __sb.Append(this.Text);
      __sb.Append(",Lang: ");
      __sb.Append(this.Lang);
      __sb.Append(",ValidateOnly: ");
      __sb.Append(this.ValidateOnly);
      __sb.Append(")");
      return __sb.ToString();
    }
  }
}
