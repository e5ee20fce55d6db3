// Stand-in for the Apache Thrift runtime: bytes that don't make a valid struct.
namespace Thrift.Protocol
{
	public class TProtocolException : TException
	{
		public const int INVALID_DATA = 1;

		public TProtocolException(int type) : this(type, "Invalid data")
		{
		}

		public TProtocolException(int type, string message) : base(message)
		{
		}
	}
}
