// Stand-in for the Apache Thrift runtime's base exception (Thrift.TException).
using System;

namespace Thrift
{
	public class TException : Exception
	{
		public TException(string message) : base(message)
		{
		}
	}
}
