/*
 * A Thrift-serialized listing of one folder: its path, and for each feature name a list of bundle
 * file names. Read takes field 1 as the path string and field 2 as a map of string to list of
 * strings. It skips unknown fields or fields of the wrong type, and throws INVALID_DATA if either
 * field is absent. Write emits the same two fields. BundleExists and GetFullAssetList map the
 * listing to and from AssetIds.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Thrift.Protocol;

namespace Galdeza.AssetBundles
{
	[Serializable]
	public class Folder : TAbstractBase, TBase
	{
		public string Path { get; set; }

		public Dictionary<string, List<string>> Files { get; set; }

		public Folder()
		{
		}

		public Folder(string path, Dictionary<string, List<string>> files) : this()
		{
			Path = path;
			Files = files;
		}

		public bool BundleExists(AssetId assetPath)
		{
			List<string> names;
			// Keys are feature enum names matched exactly, so an unlisted feature means the bundle
			// is absent.
			if (!Files.TryGetValue(assetPath.feature.ToString(), out names)) {
				return false;
			}
			// Only the lowercased Filename() of the path is compared against the names.
			return names.Contains(assetPath.fullPath.Filename().ToLower());
		}

		public AssetId[] GetFullAssetList()
		{
			var ret = new List<AssetId>();
			foreach (var pair in Files) {
				StartupManager.Feature feature = StartupManager.Feature.CoreGame;
				// Keys that do not parse as a feature are skipped. The initial CoreGame value is
				// only the out target.
				if (!ParseUtility.TryParseEnum<StartupManager.Feature>(pair.Key, ref feature)) continue;
				foreach (var name in pair.Value) {
					// The fullPath setter lowercases the joined path.
					ret.Add(new AssetId() { fullPath = Path + "/" + name, feature = feature });
				}
			}
			return ret.ToArray();
		}

		public void Read(TProtocol iprot)
		{
			bool hasPath = false;
			bool hasFiles = false;
			iprot.ReadStructBegin();
			while (true) {
				TField field = iprot.ReadFieldBegin();
				if (field.Type == TType.Stop) break;
				switch (field.ID) {
				case 1:
					if (field.Type == TType.String) {
						Path = iprot.ReadString();
						hasPath = true;
					} else {
						TProtocolUtil.Skip(iprot, field.Type);
					}
					break;
				case 2:
					if (field.Type == TType.Map) {
						// A repeated field 2 replaces the earlier map instead of merging with it.
						Files = new Dictionary<string, List<string>>();
						TMap map = iprot.ReadMapBegin();
						for (int i = 0; i < map.Count; i++) {
							string key = iprot.ReadString();
							var names = new List<string>();
							TList list = iprot.ReadListBegin();
							for (int j = 0; j < list.Count; j++) {
								names.Add(iprot.ReadString());
							}
							iprot.ReadListEnd();
							Files[key] = names;
						}
						iprot.ReadMapEnd();
						hasFiles = true;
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
			if (!hasPath) {
				throw new TProtocolException(TProtocolException.INVALID_DATA);
			}
			if (!hasFiles) {
				throw new TProtocolException(TProtocolException.INVALID_DATA);
			}
		}

		public void Write(TProtocol oprot)
		{
			oprot.WriteStructBegin(new TStruct("Folder"));
			TField field = new TField();

			field.Name = "path";
			field.Type = TType.String;
			field.ID = 1;
			oprot.WriteFieldBegin(field);
			oprot.WriteString(Path);
			oprot.WriteFieldEnd();

			field.Name = "files";
			field.Type = TType.Map;
			field.ID = 2;
			oprot.WriteFieldBegin(field);
			// The map and list headers carry counts, which Read uses to size its loops.
			oprot.WriteMapBegin(new TMap(TType.String, TType.List, Files.Count));
			foreach (string key in Files.Keys) {
				oprot.WriteString(key);
				oprot.WriteListBegin(new TList(TType.String, Files[key].Count));
				foreach (string name in Files[key]) {
					oprot.WriteString(name);
				}
				oprot.WriteListEnd();
			}
			oprot.WriteMapEnd();
			oprot.WriteFieldEnd();

			oprot.WriteFieldStop();
			oprot.WriteStructEnd();
		}

		public override string ToString()
		{
			var sb = new StringBuilder("Folder(");
			sb.Append("Path: ");
			sb.Append(Path);
			sb.Append(",Files: ");
			sb.Append(Files);
			sb.Append(")");
			return sb.ToString();
		}
	}
}
