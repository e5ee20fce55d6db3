/*
 * Holds an integer Index and two strings, Path and Sprite, and serializes them through a Thrift
 * protocol under field IDs 1, 2 and 3. Read accepts the fields in any order, skips unknown or
 * mistyped ones, and afterwards throws INVALID_DATA unless all three were received. Write always
 * emits all three followed by a stop marker.
 */
namespace TaltaDor.DataModel
{
  [System.Serializable]
  public class BlurbImageAsset : Thrift.Protocol.TAbstractBase, Thrift.Protocol.TBase
  {
    public BlurbImageAsset()
    {
    }

    public BlurbImageAsset(int index, string path, string sprite) : this()
    {
      this.Index = index;
      this.Path = path;
      this.Sprite = sprite;
    }

    public int Index { get; set; }

    public string Path { get; set; }

    public string Sprite { get; set; }

    public void Read(Thrift.Protocol.TProtocol iprot)
    {
      // These flags are local and reset on every call, so they record only which required fields
      // this Read has seen; values left from an earlier Read or the constructor do not count.
      bool isset_index = false;
      bool isset_path = false;
      bool isset_sprite = false;
      iprot.ReadStructBegin();
      while (true)
      {
        Thrift.Protocol.TField field = iprot.ReadFieldBegin();
        if (field.Type == Thrift.Protocol.TType.Stop)
        {
          break;
        }
        switch (field.ID)
        {
          case 1:
            // Index must arrive as I32; any other wire type is skipped and leaves isset_index
            // false, which makes the check after the loop throw.
            if (field.Type == Thrift.Protocol.TType.I32)
            {
              Index = iprot.ReadI32();
              isset_index = true;
            }
            else
            {
              Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 2:
            if (field.Type == Thrift.Protocol.TType.String)
            {
              Path = iprot.ReadString();
              isset_path = true;
            }
            else
            {
              Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 3:
            if (field.Type == Thrift.Protocol.TType.String)
            {
              Sprite = iprot.ReadString();
              isset_sprite = true;
            }
            else
            {
              Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          default: 
            Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
            break;
        }
        iprot.ReadFieldEnd();
      }
      iprot.ReadStructEnd();
      // For example, a stream holding only fields 1 and 2 passes the first two checks and then
      // throws at the Sprite check, even though Index and Path were already assigned.
      if (!isset_index)
        throw new Thrift.Protocol.TProtocolException(Thrift.Protocol.TProtocolException.INVALID_DATA);
      if (!isset_path)
        throw new Thrift.Protocol.TProtocolException(Thrift.Protocol.TProtocolException.INVALID_DATA);
      if (!isset_sprite)
        throw new Thrift.Protocol.TProtocolException(Thrift.Protocol.TProtocolException.INVALID_DATA);
    }

    public void Write(Thrift.Protocol.TProtocol oprot)
    {
      Thrift.Protocol.TStruct struc = new Thrift.Protocol.TStruct("BlurbImageAsset");
      oprot.WriteStructBegin(struc);
      Thrift.Protocol.TField field = new Thrift.Protocol.TField();
      field.Name = "index";
      field.Type = Thrift.Protocol.TType.I32;
      field.ID = 1;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32(Index);
      oprot.WriteFieldEnd();
      field.Name = "path";
      field.Type = Thrift.Protocol.TType.String;
      field.ID = 2;
      oprot.WriteFieldBegin(field);
      oprot.WriteString(Path);
      oprot.WriteFieldEnd();
      field.Name = "sprite";
      field.Type = Thrift.Protocol.TType.String;
      field.ID = 3;
      oprot.WriteFieldBegin(field);
      oprot.WriteString(Sprite);
      oprot.WriteFieldEnd();
      // The stop marker is what ends the reader's field loop on the receiving side.
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    /// <summary>
    /// Path and Sprite are appended as they are, so a null string adds nothing after its label.
    /// </summary>
    public override string ToString()
    {
      System.Text.StringBuilder __sb = new System.Text.StringBuilder("BlurbImageAsset(");
      __sb.Append("Index: ");
      __sb.Append(Index);
      __sb.Append(",Path: ");
      __sb.Append(Path);
      __sb.Append(",Sprite: ");
      __sb.Append(Sprite);
      __sb.Append(")");
      return __sb.ToString();
    }
  }

}
