// Stand-in for the Apache Thrift runtime: what every generated struct can do (write itself).
namespace Thrift.Protocol
{
	public interface TAbstractBase
	{
		void Write(TProtocol oprot);
	}
}
