/*
 * Describes an offer made of a nested GeneralOfferDisplay, a long FreeAvailable and two
 * OfferCurrencyOption structs, all four required, and moves it through a Thrift protocol. Read
 * builds a fresh nested object for each struct field and hands the stream to that object's own
 * Read, so nested validation errors surface from inside this call. After the Stop marker it throws
 * INVALID_DATA if any of the four fields is missing. Write sends all four in id order and
 * delegates the struct fields to their own Write.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Thrift;
using Thrift.Protocol;

namespace TaltaDor.Gacha {
  [Serializable]
  public class BasicGachaOffer : TAbstractBase, TBase {

    /// <summary>
    /// This is field 1, and it must be non-null before Write, which calls its Write directly.
    /// </summary>
    public GeneralOfferDisplay Basics { get; set; }

    public long FreeAvailable { get; set; }

    /// <summary>
    /// Fields 3 and 4 share the OfferCurrencyOption type and differ only by id, so the id alone
    /// decides which option a decoded struct becomes.
    /// </summary>
    public OfferCurrencyOption SmallOption { get; set; }

    public OfferCurrencyOption LargeOption { get; set; }

    public BasicGachaOffer() {
    }

    public void Read (TProtocol iprot) {
      bool isset_basics = false;
      bool isset_freeAvailable = false;
      bool isset_smallOption = false;
      bool isset_largeOption = false;
      TField field;
      iprot.ReadStructBegin();
      while (true) {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) {
          break;
        }
        switch (field.ID) {
          case 1:
            // A struct field arriving with any other type is skipped and left unset, and the
            // checks at the end report it as INVALID_DATA.
            if (field.Type == TType.Struct) {
              Basics = new GeneralOfferDisplay();
              Basics.Read(iprot);
              isset_basics = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 2:
            if (field.Type == TType.I64) {
              FreeAvailable = iprot.ReadI64();
              isset_freeAvailable = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 3:
            if (field.Type == TType.Struct) {
              SmallOption = new OfferCurrencyOption();
              SmallOption.Read(iprot);
              isset_smallOption = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 4:
            if (field.Type == TType.Struct) {
              LargeOption = new OfferCurrencyOption();
              LargeOption.Read(iprot);
              isset_largeOption = true;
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
      // The checks follow field order, so with fields 1 and 3 both absent the exception comes from
      // the Basics check. All four checks throw the same code.
      if (!isset_basics)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_freeAvailable)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_smallOption)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_largeOption)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
    }

    public void Write(TProtocol oprot) {
      TStruct struc = new TStruct("BasicGachaOffer");
      oprot.WriteStructBegin(struc);
      TField field = new TField();
      field.Name = "basics";
      field.Type = TType.Struct;
      field.ID = 1;
      oprot.WriteFieldBegin(field);
      // A null Basics, SmallOption or LargeOption throws NullReferenceException partway through
      // writing, after the earlier fields have already been sent.
      Basics.Write(oprot);
      oprot.WriteFieldEnd();
      field.Name = "freeAvailable";
      field.Type = TType.I64;
      field.ID = 2;
      oprot.WriteFieldBegin(field);
      oprot.WriteI64(FreeAvailable);
      oprot.WriteFieldEnd();
      field.Name = "smallOption";
      field.Type = TType.Struct;
      field.ID = 3;
      oprot.WriteFieldBegin(field);
      SmallOption.Write(oprot);
      oprot.WriteFieldEnd();
      field.Name = "largeOption";
      field.Type = TType.Struct;
      field.ID = 4;
      oprot.WriteFieldBegin(field);
      LargeOption.Write(oprot);
      oprot.WriteFieldEnd();
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    public override string ToString() {
      StringBuilder __sb = new StringBuilder("BasicGachaOffer(");
      __sb.Append("Basics: ");
      // Nested structs print through their own ToString, or as <null> when unset, such as before
      // Read has filled them.
      __sb.Append(this.Basics == null ? "<null>" : this.Basics.ToString());
      __sb.Append(",FreeAvailable: ");
      __sb.Append(this.FreeAvailable);
      __sb.Append(",SmallOption: ");
      __sb.Append(this.SmallOption == null ? "<null>" : this.SmallOption.ToString());
      __sb.Append(",LargeOption: ");
      __sb.Append(this.LargeOption == null ? "<null>" : this.LargeOption.ToString());
      __sb.Append(")");
      return __sb.ToString();
    }
  }
}
