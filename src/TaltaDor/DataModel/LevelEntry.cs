/*
 * Holds seven numbers for one level: the level number, an XP cap, four double growth factors and
 * Iso8ToNextLevel. It converts them to and from a Thrift protocol. Write emits every field in ID
 * order 1 to 7, then a stop marker. Read accepts the fields in any order and skips any whose ID is
 * unknown or whose wire type does not match. All seven fields are required, so Read throws once
 * the whole struct has been consumed if any is missing. The IDs and types in Read and Write must
 * stay paired, or values written by one are skipped by the other.
 */
namespace TaltaDor.DataModel
{
  
  /// <summary>
  /// Marks the type for .NET runtime serialization, which is separate from the Thrift path in Read
  /// and Write.
  /// </summary>
  [System.Serializable()]
  public class LevelEntry : Thrift.Protocol.TAbstractBase, Thrift.Protocol.TBase
  {
    /// <summary>
    /// Leaves every property at its default, zero for the ints and 0.0 for the doubles; Read fills
    /// such an instance in place.
    /// </summary>
    public LevelEntry()
    {
    }

    /// <summary>
    /// Sets all seven values, so Write on the result emits a complete struct that Read will accept.
    /// </summary>
    public LevelEntry(int level, int xpMax, double playerDmgGrowth, double playerStamGrowth, double enemyDmgGrowth, double enemyStamGrowth, int iso8ToNextLevel) : this()
    {
      this.Level = level;
      this.XpMax = xpMax;
      this.PlayerDmgGrowth = playerDmgGrowth;
      this.PlayerStamGrowth = playerStamGrowth;
      this.EnemyDmgGrowth = enemyDmgGrowth;
      this.EnemyStamGrowth = enemyStamGrowth;
      this.Iso8ToNextLevel = iso8ToNextLevel;
    }

    /// <summary>
    /// Plain auto-properties with no range checks; Read and the constructor assign them directly,
    /// so zero or negative values pass through unchanged.
    /// </summary>
    public int Level { get; set; }

    public int XpMax { get; set; }

    public double PlayerDmgGrowth { get; set; }

    public double PlayerStamGrowth { get; set; }

    public double EnemyDmgGrowth { get; set; }

    public double EnemyStamGrowth { get; set; }

    public int Iso8ToNextLevel { get; set; }

    /// <summary>
    /// Reads one struct from the protocol into this instance. Each field header is matched by ID
    /// and wire type. A match stores the value and sets a local flag, and anything else is skipped.
    /// The flags are local, so a field seen in an earlier Read or set by the constructor does not
    /// count for this one.
    /// </summary>
    public void Read(Thrift.Protocol.TProtocol iprot)
    {
      bool isSetLevel = false;
      bool isSetXpMax = false;
      bool isSetPlayerDmgGrowth = false;
      bool isSetPlayerStamGrowth = false;
      bool isSetEnemyDmgGrowth = false;
      bool isSetEnemyStamGrowth = false;
      bool isSetIso8ToNextLevel = false;
      iprot.ReadStructBegin();
      // Loops until the stop marker; ReadFieldEnd follows every field, including skipped ones, to
      // keep the protocol's position in step.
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
            // An ID 1 field sent with another type, say Double, is skipped and leaves isSetLevel
            // false, so Read throws at the end even though an ID 1 field was present.
            if (field.Type == Thrift.Protocol.TType.I32)
            {
              // If the same ID arrives twice, the later value overwrites the earlier one; the last
              // copy wins.
              this.Level = iprot.ReadI32();
              isSetLevel = true;
            }
            else
            {
              Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 2:
            if (field.Type == Thrift.Protocol.TType.I32)
            {
              this.XpMax = iprot.ReadI32();
              isSetXpMax = true;
            }
            else
            {
              Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 3:
            if (field.Type == Thrift.Protocol.TType.Double)
            {
              this.PlayerDmgGrowth = iprot.ReadDouble();
              isSetPlayerDmgGrowth = true;
            }
            else
            {
              Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 4:
            if (field.Type == Thrift.Protocol.TType.Double)
            {
              this.PlayerStamGrowth = iprot.ReadDouble();
              isSetPlayerStamGrowth = true;
            }
            else
            {
              Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 5:
            if (field.Type == Thrift.Protocol.TType.Double)
            {
              this.EnemyDmgGrowth = iprot.ReadDouble();
              isSetEnemyDmgGrowth = true;
            }
            else
            {
              Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 6:
            if (field.Type == Thrift.Protocol.TType.Double)
            {
              this.EnemyStamGrowth = iprot.ReadDouble();
              isSetEnemyStamGrowth = true;
            }
            else
            {
              Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 7:
            if (field.Type == Thrift.Protocol.TType.I32)
            {
              this.Iso8ToNextLevel = iprot.ReadI32();
              isSetIso8ToNextLevel = true;
            }
            else
            {
              Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          // Unknown IDs, for example an 8, are skipped rather than rejected.
          default:
            Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
            break;
        }
        iprot.ReadFieldEnd();
      }
      // Required checks run only after the struct end and in ID order, so the first missing field
      // decides the throw. Properties read before the failure stay assigned on this instance.
      iprot.ReadStructEnd();
      if (!isSetLevel)
        throw new Thrift.Protocol.TProtocolException(Thrift.Protocol.TProtocolException.INVALID_DATA);
      if (!isSetXpMax)
        throw new Thrift.Protocol.TProtocolException(Thrift.Protocol.TProtocolException.INVALID_DATA);
      if (!isSetPlayerDmgGrowth)
        throw new Thrift.Protocol.TProtocolException(Thrift.Protocol.TProtocolException.INVALID_DATA);
      if (!isSetPlayerStamGrowth)
        throw new Thrift.Protocol.TProtocolException(Thrift.Protocol.TProtocolException.INVALID_DATA);
      if (!isSetEnemyDmgGrowth)
        throw new Thrift.Protocol.TProtocolException(Thrift.Protocol.TProtocolException.INVALID_DATA);
      if (!isSetEnemyStamGrowth)
        throw new Thrift.Protocol.TProtocolException(Thrift.Protocol.TProtocolException.INVALID_DATA);
      if (!isSetIso8ToNextLevel)
        throw new Thrift.Protocol.TProtocolException(Thrift.Protocol.TProtocolException.INVALID_DATA);
    }

    /// <summary>
    /// Writes all seven fields unconditionally, reusing one TField object and overwriting its name,
    /// type and ID before each WriteFieldBegin.
    /// </summary>
    public void Write(Thrift.Protocol.TProtocol oprot)
    {
      Thrift.Protocol.TStruct struc = new Thrift.Protocol.TStruct("LevelEntry");
      oprot.WriteStructBegin(struc);
      Thrift.Protocol.TField field = new Thrift.Protocol.TField();
      field.Name = "level";
      field.Type = Thrift.Protocol.TType.I32;
      field.ID = 1;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32(this.Level);
      oprot.WriteFieldEnd();
      field.Name = "xpMax";
      field.Type = Thrift.Protocol.TType.I32;
      field.ID = 2;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32(this.XpMax);
      oprot.WriteFieldEnd();
      field.Name = "playerDmgGrowth";
      field.Type = Thrift.Protocol.TType.Double;
      field.ID = 3;
      oprot.WriteFieldBegin(field);
      oprot.WriteDouble(this.PlayerDmgGrowth);
      oprot.WriteFieldEnd();
      field.Name = "playerStamGrowth";
      field.Type = Thrift.Protocol.TType.Double;
      field.ID = 4;
      oprot.WriteFieldBegin(field);
      oprot.WriteDouble(this.PlayerStamGrowth);
      oprot.WriteFieldEnd();
      field.Name = "enemyDmgGrowth";
      field.Type = Thrift.Protocol.TType.Double;
      field.ID = 5;
      oprot.WriteFieldBegin(field);
      oprot.WriteDouble(this.EnemyDmgGrowth);
      oprot.WriteFieldEnd();
      field.Name = "enemyStamGrowth";
      field.Type = Thrift.Protocol.TType.Double;
      field.ID = 6;
      oprot.WriteFieldBegin(field);
      oprot.WriteDouble(this.EnemyStamGrowth);
      oprot.WriteFieldEnd();
      field.Name = "iso8ToNextLevel";
      field.Type = Thrift.Protocol.TType.I32;
      field.ID = 7;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32(this.Iso8ToNextLevel);
      oprot.WriteFieldEnd();
      // The stop marker is what ends the loop in Read; without it a reader would carry on into
      // whatever follows.
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    /// <summary>
    /// Builds a one-line dump such as LevelEntry(Level: 3,XpMax: 500,...); the doubles go through
    /// StringBuilder.Append, so their format follows the current culture.
    /// </summary>
    public override string ToString()
    {
      System.Text.StringBuilder sb = new System.Text.StringBuilder("LevelEntry(");
      sb.Append("Level: ");
      sb.Append(this.Level);
      sb.Append(",XpMax: ");
      sb.Append(this.XpMax);
      sb.Append(",PlayerDmgGrowth: ");
      sb.Append(this.PlayerDmgGrowth);
      sb.Append(",PlayerStamGrowth: ");
      sb.Append(this.PlayerStamGrowth);
      sb.Append(",EnemyDmgGrowth: ");
      sb.Append(this.EnemyDmgGrowth);
      sb.Append(",EnemyStamGrowth: ");
      sb.Append(this.EnemyStamGrowth);
      sb.Append(",Iso8ToNextLevel: ");
      sb.Append(this.Iso8ToNextLevel);
      sb.Append(")");
      return sb.ToString();
    }
  }
}
