/*
 * Turns a request naming a store item by string id, together with a 32-bit amount, to and from a
 * Thrift struct in which they are fields 1 and 2. Read accepts fields in any order and skips
 * unknown ids. It throws unless both fields arrived with the expected types. Write always emits
 * both. The amount passes through as a signed 32-bit value with no range check here.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Thrift;
using Thrift.Protocol;

namespace TaltaDor.Profile {
  [Serializable]
  public class PurchaseStoreItemRequest : TAbstractBase, TBase {

    public string StoreItemId { get; set; }

    public int Amount { get; set; }

    public PurchaseStoreItemRequest() {
    }

    public void Read (TProtocol iprot) {
      bool isset_storeItemId = false;
      // This flag is needed because Amount is a value type. A missing amount would otherwise read
      // as 0, which cannot be told apart from a real 0.
      bool isset_amount = false;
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
              StoreItemId = iprot.ReadString();
              isset_storeItemId = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 2:
            // Only I32 is accepted. An amount sent as I64 is skipped, so isset_amount stays false
            // and Read throws INVALID_DATA.
            if (field.Type == TType.I32) {
              Amount = iprot.ReadI32();
              isset_amount = true;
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
      if (!isset_storeItemId)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      // Runs after the id check. A message missing both fields fails on the id check first, with
      // the same exception.
      if (!isset_amount)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
    }

    public void Write(TProtocol oprot) {
      TStruct struc = new TStruct("PurchaseStoreItemRequest");
      oprot.WriteStructBegin(struc);
      TField field = new TField();
      field.Name = "storeItemId";
      field.Type = TType.String;
      field.ID = 1;
      oprot.WriteFieldBegin(field);
      oprot.WriteString(StoreItemId);
      oprot.WriteFieldEnd();
      field.Name = "amount";
      field.Type = TType.I32;
      field.ID = 2;
      oprot.WriteFieldBegin(field);
      // Written as given. Zero or negative amounts are serialized unchanged.
      oprot.WriteI32(Amount);
      oprot.WriteFieldEnd();
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    public override string ToString() {
      StringBuilder __sb = new StringBuilder("PurchaseStoreItemRequest(");
      __sb.Append("StoreItemId: ");
      __sb.Append(this.StoreItemId);
      __sb.Append(",Amount: ");
      __sb.Append(this.Amount);
      __sb.Append(")");
      return __sb.ToString();
    }
  }
}
