// Stand-in for the Apache Thrift runtime: a generated struct that reads and writes itself.
namespace Thrift.Protocol
{
	public interface TBase : TAbstractBase
	{
		void Read(TProtocol iprot);
	}
}
