// Stand-in for the Apache Thrift runtime: a transport that ran out of bytes or can't be used.
namespace Thrift.Transport
{
	public class TTransportException : TException
	{
		public TTransportException(string message) : base(message)
		{
		}
	}
}
