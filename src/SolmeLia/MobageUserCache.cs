/*
 * Thrift-serialized struct holding one required field, a map from 64-bit ids to name strings. Read
 * walks fields until the Stop marker, fills Names only from field 1 when its wire type is a map,
 * skips every other field, and throws if no well-typed field 1 arrived. Write emits just that map
 * as field 1 and ends with a Stop marker, so its output reads back through Read.
 */
using Thrift.Protocol;

namespace SolmeLia
{
    [System.Serializable]
    public class MobageUserCache : TAbstractBase, TBase
    {
        public System.Collections.Generic.Dictionary<long, string> Names { get; set; }

        public MobageUserCache()
        {
        }

        public MobageUserCache(System.Collections.Generic.Dictionary<long, string> names) : this()
        {
            Names = names;
        }

        public void Read(TProtocol iprot)
        {
            bool fieldNames = false;
            iprot.ReadStructBegin();
            while (true)
            {
                TField field = iprot.ReadFieldBegin();
                if (field.Type == Thrift.Protocol.TType.Stop)
                {
                    break;
                }
                switch (field.ID)
                {
                    case 1:
                        if (field.Type == Thrift.Protocol.TType.Map)
                        {
                            // A fresh dictionary replaces any earlier Names, so a repeated field 1
                            // keeps only the last map's entries.
                            Names = new System.Collections.Generic.Dictionary<long, string>();
                            TMap _map1 = iprot.ReadMapBegin();
                            for (int _i2 = 0; _i2 < _map1.Count; ++_i2)
                            {
                                long _key3;
                                string _val4;
                                _key3 = iprot.ReadI64();
                                _val4 = iprot.ReadString();
                                // Indexer assignment means a duplicate key in the stream
                                // overwrites the earlier name instead of throwing.
                                Names[_key3] = _val4;
                            }
                            iprot.ReadMapEnd();
                            fieldNames = true;
                        }
                        else
                        {
                            // Field 1 with the wrong wire type is skipped, leaving fieldNames
                            // false so the read fails below unless a map-typed field 1 also
                            // appears.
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

            if (!fieldNames)
            {
                throw new TProtocolException(TProtocolException.INVALID_DATA);
            }
        }

        public void Write(TProtocol oprot)
        {
            TStruct struc = new TStruct("MobageUserCache");
            oprot.WriteStructBegin(struc);
            TField field = new TField();
            field.Name = "names";
            field.Type = Thrift.Protocol.TType.Map;
            field.ID = 1;
            oprot.WriteFieldBegin(field);
            // Names must be set before Write, since its Count goes into the map header ahead of
            // the entries.
            oprot.WriteMapBegin(new TMap(Thrift.Protocol.TType.I64, Thrift.Protocol.TType.String, Names.Count));
            foreach (long _iter5 in Names.Keys)
            {
                oprot.WriteI64(_iter5);
                oprot.WriteString(Names[_iter5]);
            }
            oprot.WriteMapEnd();
            oprot.WriteFieldEnd();
            oprot.WriteFieldStop();
            oprot.WriteStructEnd();
        }

        public override string ToString()
        {
            System.Text.StringBuilder builder = new System.Text.StringBuilder("MobageUserCache(");
            builder.Append("Names: ");
            // Appending the dictionary itself writes its type name, not its entries.
            builder.Append(Names);
            builder.Append(")");
            return builder.ToString();
        }
    }
}
