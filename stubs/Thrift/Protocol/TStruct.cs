// Stand-in for the Apache Thrift runtime: a struct header (its name; not sent by the compact protocol).
namespace Thrift.Protocol
{
	public struct TStruct
	{
		public TStruct(string name) : this()
		{
			Name = name;
		}

		public string Name { get; set; }
	}
}
