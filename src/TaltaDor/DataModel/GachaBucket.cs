/*
 * Groups a list of product ids under a bucket id and a product type string, and moves the group
 * across a Thrift protocol as fields 1 to 3. Read requires all three fields, including the list.
 * Write emits them in ID order, with the list prefixed by its element type and count.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Thrift;
using Thrift.Protocol;

namespace TaltaDor.DataModel {
  [Serializable]
  public class GachaBucket : TAbstractBase, TBase {

    public string GachaBucketId { get; set; }

    public string ProductType { get; set; }

    /// <summary>
    /// Required on read, unlike the optional lists on other structs here. Write reads its Count
    /// directly, so it must be non-null by then.
    /// </summary>
    public List<string> ProductIds { get; set; }

    public GachaBucket() {
    }

    public void Read (TProtocol iprot) {
      bool isset_gachaBucketId = false;
      bool isset_productType = false;
      bool isset_productIds = false;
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
              GachaBucketId = iprot.ReadString();
              isset_gachaBucketId = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 2:
            if (field.Type == TType.String) {
              ProductType = iprot.ReadString();
              isset_productType = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 3:
            // An empty list still counts as present: a list header with count 0 sets
            // isset_productIds and leaves ProductIds empty.
            if (field.Type == TType.List) {
              {
                // A fresh list is created for each occurrence, so a repeated field 3 replaces the
                // earlier items instead of adding to them.
                ProductIds = new List<string>();
                TList _list0 = iprot.ReadListBegin();
                for( int _i1 = 0; _i1 < _list0.Count; ++_i1)
                {
                  string _elem2 = null;
                  _elem2 = iprot.ReadString();
                  ProductIds.Add(_elem2);
                }
                iprot.ReadListEnd();
              }
              isset_productIds = true;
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
      if (!isset_gachaBucketId)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_productType)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      // A missing list throws here even when the id and the type both arrived.
      if (!isset_productIds)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
    }

    public void Write(TProtocol oprot) {
      TStruct struc = new TStruct("GachaBucket");
      oprot.WriteStructBegin(struc);
      TField field = new TField();
      field.Name = "gachaBucketId";
      field.Type = TType.String;
      field.ID = 1;
      oprot.WriteFieldBegin(field);
      oprot.WriteString(GachaBucketId);
      oprot.WriteFieldEnd();
      field.Name = "productType";
      field.Type = TType.String;
      field.ID = 2;
      oprot.WriteFieldBegin(field);
      oprot.WriteString(ProductType);
      oprot.WriteFieldEnd();
      field.Name = "productIds";
      field.Type = TType.List;
      field.ID = 3;
      oprot.WriteFieldBegin(field);
      {
        // The header carries the element type and item count; for example, three ids give a string
        // list of count 3 followed by three strings.
        oprot.WriteListBegin(new TList(TType.String, ProductIds.Count));
        foreach (string _iter0 in ProductIds)
        {
          oprot.WriteString(_iter0);
        }
        oprot.WriteListEnd();
      }
      oprot.WriteFieldEnd();
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    public override string ToString() {
      StringBuilder __sb = new StringBuilder("GachaBucket(");
      __sb.Append("GachaBucketId: ");
      __sb.Append(this.GachaBucketId);
      __sb.Append(",ProductType: ");
      __sb.Append(this.ProductType);
      __sb.Append(",ProductIds: ");
      // Shows the list's type name, not its contents.
      __sb.Append(this.ProductIds);
      __sb.Append(")");
      return __sb.ToString();
    }
  }
}
