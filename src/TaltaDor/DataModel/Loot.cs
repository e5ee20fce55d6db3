/*
 * Links a loot group id to an interactive id with an integer spawn weight, and reads and writes
 * that triple as a Thrift struct. Write always emits IDs 1, 2 and 3, then a stop marker. Read
 * accepts the fields in any order and skips what it does not recognise. It throws INVALID_DATA
 * once the struct is consumed if any of the three is missing.
 */
namespace TaltaDor.DataModel
{
  
  [System.Serializable()]
  public class Loot : Thrift.Protocol.TAbstractBase, Thrift.Protocol.TBase
  {
    public Loot()
    {
    }

    /// <summary>
    /// Stores the values as given; SpawnWeight has no range check, so zero or negative weights pass
    /// through.
    /// </summary>
    public Loot(string lootGroupId, string interactiveId, int spawnWeight) : this()
    {
      this.LootGroupId = lootGroupId;
      this.InteractiveId = interactiveId;
      this.SpawnWeight = spawnWeight;
    }

    public string LootGroupId { get; set; }

    public string InteractiveId { get; set; }

    public int SpawnWeight { get; set; }

    /// <summary>
    /// Presence is tracked in local flags, so each call must find all three fields in its own
    /// input.
    /// </summary>
    public void Read(Thrift.Protocol.TProtocol iprot)
    {
      bool isSetLootGroupId = false;
      bool isSetInteractiveId = false;
      bool isSetSpawnWeight = false;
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
            if (field.Type == Thrift.Protocol.TType.String)
            {
              this.LootGroupId = iprot.ReadString();
              isSetLootGroupId = true;
            }
            else
            {
              Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 2:
            if (field.Type == Thrift.Protocol.TType.String)
            {
              this.InteractiveId = iprot.ReadString();
              isSetInteractiveId = true;
            }
            else
            {
              Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 3:
            // A spawn weight sent as another type, such as I64, is skipped and then reported as
            // missing by the check below.
            if (field.Type == Thrift.Protocol.TType.I32)
            {
              this.SpawnWeight = iprot.ReadI32();
              isSetSpawnWeight = true;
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
      // Checks run in ID order after the struct end; fields read before a failure stay set on this
      // instance.
      iprot.ReadStructEnd();
      if (!isSetLootGroupId)
        throw new Thrift.Protocol.TProtocolException(Thrift.Protocol.TProtocolException.INVALID_DATA);
      if (!isSetInteractiveId)
        throw new Thrift.Protocol.TProtocolException(Thrift.Protocol.TProtocolException.INVALID_DATA);
      if (!isSetSpawnWeight)
        throw new Thrift.Protocol.TProtocolException(Thrift.Protocol.TProtocolException.INVALID_DATA);
    }

    /// <summary>
    /// Reuses one TField across the three fields, resetting its name, type and ID before each
    /// WriteFieldBegin.
    /// </summary>
    public void Write(Thrift.Protocol.TProtocol oprot)
    {
      Thrift.Protocol.TStruct struc = new Thrift.Protocol.TStruct("Loot");
      oprot.WriteStructBegin(struc);
      Thrift.Protocol.TField field = new Thrift.Protocol.TField();
      field.Name = "lootGroupId";
      field.Type = Thrift.Protocol.TType.String;
      field.ID = 1;
      oprot.WriteFieldBegin(field);
      oprot.WriteString(this.LootGroupId);
      oprot.WriteFieldEnd();
      field.Name = "interactiveId";
      field.Type = Thrift.Protocol.TType.String;
      field.ID = 2;
      oprot.WriteFieldBegin(field);
      oprot.WriteString(this.InteractiveId);
      oprot.WriteFieldEnd();
      field.Name = "spawnWeight";
      field.Type = Thrift.Protocol.TType.I32;
      field.ID = 3;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32(this.SpawnWeight);
      oprot.WriteFieldEnd();
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    /// <summary>
    /// Yields text such as Loot(LootGroupId: a,InteractiveId: b,SpawnWeight: 10).
    /// </summary>
    public override string ToString()
    {
      System.Text.StringBuilder sb = new System.Text.StringBuilder("Loot(");
      sb.Append("LootGroupId: ");
      sb.Append(this.LootGroupId);
      sb.Append(",InteractiveId: ");
      sb.Append(this.InteractiveId);
      sb.Append(",SpawnWeight: ");
      sb.Append(this.SpawnWeight);
      sb.Append(")");
      return sb.ToString();
    }
  }
}
