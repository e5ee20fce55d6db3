// Stand-in for the Apache Thrift runtime: the compact protocol, written from its published
// specification. Integers are zigzag varints, doubles 8 bytes little-endian, strings a varint
// length and UTF-8 bytes; a field header holds the id delta (1..15) and a 4-bit type in one byte,
// otherwise the type byte and the zigzag i16 id; a bool field carries its value in the header's
// type; list/set headers hold a size under 15 and the element type in one byte, otherwise 0xF
// and a varint size; a map header is a varint size and, when not empty, a key/value type byte.
using System;
using System.Collections.Generic;
using System.Text;
using Thrift.Transport;

namespace Thrift.Protocol
{
	/// <summary>
	/// Unlike Apache Thrift's TCompactProtocol, this stub has no message calls (WriteMessageBegin,
	/// ReadMessageBegin and their ends), no WriteSetBegin, WriteByte or WriteBinary, and no nested
	/// protocol factory. Only struct, field, list, map and scalar writes are here, plus the
	/// matching reads with set headers.
	/// </summary>
	public class TCompactProtocol : TProtocol
	{
		// The compact protocol's own type codes.
		private const byte CT_STOP = 0;
		private const byte CT_BOOLEAN_TRUE = 1;
		private const byte CT_BOOLEAN_FALSE = 2;
		private const byte CT_BYTE = 3;
		private const byte CT_I16 = 4;
		private const byte CT_I32 = 5;
		private const byte CT_I64 = 6;
		private const byte CT_DOUBLE = 7;
		private const byte CT_BINARY = 8;
		private const byte CT_LIST = 9;
		private const byte CT_SET = 10;
		private const byte CT_MAP = 11;
		private const byte CT_STRUCT = 12;

		private readonly Stack<short> lastFieldStack = new Stack<short>();
		private short lastFieldId;

		// A bool field's header is written by WriteBool, which knows the value.
		private TField? pendingBoolField;

		// A bool field's value comes with its header and is handed out by the next ReadBool.
		private bool? boolValue;

		private readonly byte[] buffer = new byte[10];

		public TCompactProtocol(TTransport trans) : base(trans)
		{
		}

		private static byte CompactType(TType type)
		{
			switch (type)
			{
				case TType.Stop: return CT_STOP;
				case TType.Bool: return CT_BOOLEAN_FALSE;
				case TType.Byte: return CT_BYTE;
				case TType.I16: return CT_I16;
				case TType.I32: return CT_I32;
				case TType.I64: return CT_I64;
				case TType.Double: return CT_DOUBLE;
				case TType.String: return CT_BINARY;
				case TType.List: return CT_LIST;
				case TType.Set: return CT_SET;
				case TType.Map: return CT_MAP;
				case TType.Struct: return CT_STRUCT;
			}
			throw new TProtocolException(TProtocolException.INVALID_DATA, "Type " + type + " has no compact encoding");
		}

		private static TType TTypeOf(byte compactType)
		{
			switch (compactType)
			{
				case CT_STOP: return TType.Stop;
				case CT_BOOLEAN_TRUE:
				case CT_BOOLEAN_FALSE: return TType.Bool;
				case CT_BYTE: return TType.Byte;
				case CT_I16: return TType.I16;
				case CT_I32: return TType.I32;
				case CT_I64: return TType.I64;
				case CT_DOUBLE: return TType.Double;
				case CT_BINARY: return TType.String;
				case CT_LIST: return TType.List;
				case CT_SET: return TType.Set;
				case CT_MAP: return TType.Map;
				case CT_STRUCT: return TType.Struct;
			}
			throw new TProtocolException(TProtocolException.INVALID_DATA, "Unknown compact type " + compactType);
		}

		#region Writing

		private void WriteByteDirect(byte b)
		{
			buffer[0] = b;
			trans.Write(buffer, 0, 1);
		}

		private void WriteVarint64(ulong n)
		{
			int i = 0;
			while (n >= 0x80)
			{
				buffer[i++] = (byte)((n & 0x7F) | 0x80);
				n >>= 7;
			}
			buffer[i++] = (byte)n;
			trans.Write(buffer, 0, i);
		}

		private static ulong ZigZag(long n)
		{
			return (ulong)((n << 1) ^ (n >> 63));
		}

		private void WriteFieldHeader(TField field, byte compactType)
		{
			int delta = field.ID - lastFieldId;
			if (delta > 0 && delta <= 15)
			{
				WriteByteDirect((byte)((delta << 4) | compactType));
			}
			else
			{
				WriteByteDirect(compactType);
				WriteVarint64(ZigZag(field.ID));
			}
			lastFieldId = field.ID;
		}

		private void WriteCollectionHeader(TType elementType, int size)
		{
			if (size < 15)
			{
				WriteByteDirect((byte)((size << 4) | CompactType(elementType)));
			}
			else
			{
				WriteByteDirect((byte)(0xF0 | CompactType(elementType)));
				WriteVarint64((uint)size);
			}
		}

		public override void WriteStructBegin(TStruct struc)
		{
			lastFieldStack.Push(lastFieldId);
			lastFieldId = 0;
		}

		public override void WriteStructEnd()
		{
			lastFieldId = lastFieldStack.Pop();
		}

		public override void WriteFieldBegin(TField field)
		{
			if (field.Type == TType.Bool)
			{
				pendingBoolField = field;
			}
			else
			{
				WriteFieldHeader(field, CompactType(field.Type));
			}
		}

		public override void WriteFieldEnd()
		{
		}

		public override void WriteFieldStop()
		{
			WriteByteDirect(CT_STOP);
		}

		public override void WriteMapBegin(TMap map)
		{
			if (map.Count == 0)
			{
				WriteByteDirect(0);
			}
			else
			{
				WriteVarint64((uint)map.Count);
				WriteByteDirect((byte)((CompactType(map.KeyType) << 4) | CompactType(map.ValueType)));
			}
		}

		public override void WriteMapEnd()
		{
		}

		public override void WriteListBegin(TList list)
		{
			WriteCollectionHeader(list.ElementType, list.Count);
		}

		public override void WriteListEnd()
		{
		}

		public override void WriteBool(bool b)
		{
			if (pendingBoolField.HasValue)
			{
				WriteFieldHeader(pendingBoolField.Value, b ? CT_BOOLEAN_TRUE : CT_BOOLEAN_FALSE);
				pendingBoolField = null;
			}
			else
			{
				// A bool element of a collection is one byte: 1 true, 0 false.
				WriteByteDirect(b ? (byte)1 : (byte)0);
			}
		}

		public override void WriteI16(short i16)
		{
			WriteVarint64(ZigZag(i16));
		}

		public override void WriteI32(int i32)
		{
			WriteVarint64(ZigZag(i32));
		}

		public override void WriteI64(long i64)
		{
			WriteVarint64(ZigZag(i64));
		}

		public override void WriteDouble(double d)
		{
			long bits = BitConverter.DoubleToInt64Bits(d);
			for (int i = 0; i < 8; i++)
			{
				buffer[i] = (byte)(bits >> (8 * i));
			}
			trans.Write(buffer, 0, 8);
		}

		public override void WriteString(string s)
		{
			byte[] bytes = Encoding.UTF8.GetBytes(s);
			WriteVarint64((uint)bytes.Length);
			trans.Write(bytes, 0, bytes.Length);
		}

		#endregion

		#region Reading

		private byte ReadByteDirect()
		{
			trans.ReadAll(buffer, 0, 1);
			return buffer[0];
		}

		private ulong ReadVarint64(int maxBytes)
		{
			ulong result = 0;
			for (int i = 0; i < maxBytes; i++)
			{
				byte b = ReadByteDirect();
				result |= (ulong)(b & 0x7F) << (7 * i);
				if ((b & 0x80) == 0)
				{
					return result;
				}
			}
			throw new TProtocolException(TProtocolException.INVALID_DATA, "Varint longer than " + maxBytes + " bytes");
		}

		private static long UnZigZag(ulong n)
		{
			return (long)(n >> 1) ^ -(long)(n & 1);
		}

		private int ReadSize()
		{
			ulong size = ReadVarint64(5);
			if (size > int.MaxValue)
			{
				throw new TProtocolException(TProtocolException.INVALID_DATA, "Size " + size + " out of range");
			}
			return (int)size;
		}

		public override TStruct ReadStructBegin()
		{
			lastFieldStack.Push(lastFieldId);
			lastFieldId = 0;
			return new TStruct("");
		}

		public override void ReadStructEnd()
		{
			lastFieldId = lastFieldStack.Pop();
		}

		public override TField ReadFieldBegin()
		{
			byte header = ReadByteDirect();
			byte compactType = (byte)(header & 0x0F);
			if (compactType == CT_STOP)
			{
				return new TField("", TType.Stop, 0);
			}
			int delta = header >> 4;
			short id = delta == 0 ? (short)UnZigZag(ReadVarint64(3)) : (short)(lastFieldId + delta);
			TType type = TTypeOf(compactType);
			if (type == TType.Bool)
			{
				boolValue = compactType == CT_BOOLEAN_TRUE;
			}
			lastFieldId = id;
			return new TField("", type, id);
		}

		public override void ReadFieldEnd()
		{
		}

		public override TMap ReadMapBegin()
		{
			int size = ReadSize();
			byte types = size == 0 ? (byte)0 : ReadByteDirect();
			return size == 0 ? new TMap(TType.Stop, TType.Stop, 0) : new TMap(TTypeOf((byte)(types >> 4)), TTypeOf((byte)(types & 0x0F)), size);
		}

		public override void ReadMapEnd()
		{
		}

		private void ReadCollectionHeader(out TType elementType, out int size)
		{
			byte header = ReadByteDirect();
			size = header >> 4;
			if (size == 15)
			{
				size = ReadSize();
			}
			elementType = TTypeOf((byte)(header & 0x0F));
		}

		public override TList ReadListBegin()
		{
			TType elementType;
			int size;
			ReadCollectionHeader(out elementType, out size);
			return new TList(elementType, size);
		}

		public override void ReadListEnd()
		{
		}

		public override TSet ReadSetBegin()
		{
			TType elementType;
			int size;
			ReadCollectionHeader(out elementType, out size);
			return new TSet(elementType, size);
		}

		public override void ReadSetEnd()
		{
		}

		public override bool ReadBool()
		{
			if (boolValue.HasValue)
			{
				bool value = boolValue.Value;
				boolValue = null;
				return value;
			}
			return ReadByteDirect() == 1;
		}

		public override sbyte ReadByte()
		{
			return (sbyte)ReadByteDirect();
		}

		public override short ReadI16()
		{
			return (short)UnZigZag(ReadVarint64(3));
		}

		public override int ReadI32()
		{
			return (int)UnZigZag(ReadVarint64(5));
		}

		public override long ReadI64()
		{
			return UnZigZag(ReadVarint64(10));
		}

		public override double ReadDouble()
		{
			trans.ReadAll(buffer, 0, 8);
			long bits = 0;
			for (int i = 0; i < 8; i++)
			{
				bits |= (long)buffer[i] << (8 * i);
			}
			return BitConverter.Int64BitsToDouble(bits);
		}

		public override string ReadString()
		{
			return Encoding.UTF8.GetString(ReadBinary());
		}

		public override byte[] ReadBinary()
		{
			int length = ReadSize();
			byte[] bytes = new byte[length];
			trans.ReadAll(bytes, 0, length);
			return bytes;
		}

		#endregion
	}
}
