/*
 * Carries an id, a name and two integer values, Amount and Boost, and converts them to and from a
 * Thrift protocol stream. Read walks the incoming fields by numeric ID and then requires that all
 * four arrived. Write emits the same four IDs in order 1 to 4 with matching wire types. The two
 * methods must therefore change together to stay compatible with whatever reads or writes this
 * struct elsewhere.
 */
namespace TaltaDor.DataModel
{
  [System.Serializable]
  public class BattleEnergyBoost : Thrift.Protocol.TAbstractBase, Thrift.Protocol.TBase
  {
    /// <summary>
    /// Leaves every property at its default, with null strings and zero integers. Such an instance
    /// is only complete wire data once all four properties are assigned, because Read demands them
    /// and Write sends them unconditionally.
    /// </summary>
    public BattleEnergyBoost()
    {
    }

    public BattleEnergyBoost(string id, string name, int amount, int boost) : this()
    {
      this.Id = id;
      this.Name = name;
      this.Amount = amount;
      this.Boost = boost;
    }

    public string Id { get; set; }

    public string Name { get; set; }

    public int Amount { get; set; }

    public int Boost { get; set; }

    public void Read(Thrift.Protocol.TProtocol iprot)
    {
      // One flag per required field, each raised only when its field arrives with the expected
      // wire type, so a field sent with the wrong type counts as missing.
      bool isset_id = false;
      bool isset_name = false;
      bool isset_amount = false;
      bool isset_boost = false;
      iprot.ReadStructBegin();
      while (true)
      {
        Thrift.Protocol.TField field = iprot.ReadFieldBegin();
        if (field.Type == Thrift.Protocol.TType.Stop)
        {
          break;
        }
        // Fields are matched by ID, not name, so their order in the stream does not matter; if an
        // ID repeats, the later value overwrites the earlier one.
        switch (field.ID)
        {
          case 1:
            if (field.Type == Thrift.Protocol.TType.String)
            {
              Id = iprot.ReadString();
              isset_id = true;
            }
            else
            {
              Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 2:
            if (field.Type == Thrift.Protocol.TType.String)
            {
              Name = iprot.ReadString();
              isset_name = true;
            }
            else
            {
              Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 3:
            if (field.Type == Thrift.Protocol.TType.I32)
            {
              Amount = iprot.ReadI32();
              isset_amount = true;
            }
            else
            {
              Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 4:
            if (field.Type == Thrift.Protocol.TType.I32)
            {
              Boost = iprot.ReadI32();
              isset_boost = true;
            }
            else
            {
              Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          // Unknown IDs are skipped rather than rejected, so a payload may carry extra fields this
          // class does not know.
          default: 
            Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
            break;
        }
        iprot.ReadFieldEnd();
      }
      iprot.ReadStructEnd();
      // The required checks run only after ReadStructEnd has consumed the whole struct. Any
      // properties already assigned stay set on this object when the exception is thrown.
      if (!isset_id)
        throw new Thrift.Protocol.TProtocolException(Thrift.Protocol.TProtocolException.INVALID_DATA);
      if (!isset_name)
        throw new Thrift.Protocol.TProtocolException(Thrift.Protocol.TProtocolException.INVALID_DATA);
      if (!isset_amount)
        throw new Thrift.Protocol.TProtocolException(Thrift.Protocol.TProtocolException.INVALID_DATA);
      if (!isset_boost)
        throw new Thrift.Protocol.TProtocolException(Thrift.Protocol.TProtocolException.INVALID_DATA);
    }

    public void Write(Thrift.Protocol.TProtocol oprot)
    {
      Thrift.Protocol.TStruct struc = new Thrift.Protocol.TStruct("BattleEnergyBoost");
      oprot.WriteStructBegin(struc);
      Thrift.Protocol.TField field = new Thrift.Protocol.TField();
      field.Name = "id";
      field.Type = Thrift.Protocol.TType.String;
      field.ID = 1;
      oprot.WriteFieldBegin(field);
      oprot.WriteString(Id);
      oprot.WriteFieldEnd();
      field.Name = "name";
      field.Type = Thrift.Protocol.TType.String;
      field.ID = 2;
      oprot.WriteFieldBegin(field);
      oprot.WriteString(Name);
      oprot.WriteFieldEnd();
      field.Name = "amount";
      field.Type = Thrift.Protocol.TType.I32;
      field.ID = 3;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32(Amount);
      oprot.WriteFieldEnd();
      field.Name = "boost";
      field.Type = Thrift.Protocol.TType.I32;
      field.ID = 4;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32(Boost);
      oprot.WriteFieldEnd();
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    public override string ToString()
    {
      System.Text.StringBuilder __sb = new System.Text.StringBuilder("BattleEnergyBoost(");
      __sb.Append("Id: ");
      __sb.Append(Id);
      __sb.Append(",Name: ");
      __sb.Append(Name);
      __sb.Append(",Amount: ");
      __sb.Append(Amount);
      __sb.Append(",Boost: ");
      __sb.Append(Boost);
      __sb.Append(")");
      return __sb.ToString();
    }
  }

}
