// Stand-in for the Apache Thrift runtime: a byte source and sink under a protocol.
namespace Thrift.Transport
{
	public abstract class TTransport
	{
		public abstract int Read(byte[] buf, int off, int len);

		public abstract void Write(byte[] buf, int off, int len);

		/// <summary>
		/// Reads exactly len bytes, or throws when the source ends first.
		/// </summary>
		public int ReadAll(byte[] buf, int off, int len)
		{
			int got = 0;
			while (got < len)
			{
				int ret = Read(buf, off + got, len - got);
				if (ret <= 0)
				{
					throw new TTransportException("Cannot read, remote side has closed or the data ended (" + got + " of " + len + " bytes)");
				}
				got += ret;
			}
			return got;
		}
	}
}
