/*
 * Describes a record with a wave group ID, a volume ID, two pairs of integer coordinates and an
 * optional string, and serializes it over Thrift. The six ID and coordinate fields are required,
 * and Read throws if any of them is absent. The optional DefaultEnabled value has a presence flag
 * in the public __isset struct, which its setter turns on. Write sends field 7 only when that flag
 * is on and the value is non-null.
 */
namespace TaltaDor.DataModel
{
  using System;
  using System.Text;
  using Thrift;
  using Thrift.Collections;
  using Thrift.Protocol;
  using Thrift.Transport;

  [Serializable]
  public class MissionVolume : TAbstractBase, TBase
  {
    /// <summary>
    /// Backing store for DefaultEnabled. It is read and written only through the property, so the
    /// presence flag stays in step with the value.
    /// </summary>
    private string _defaultEnabled;
    /// <summary>
    /// Presence flags for optional fields. Required fields have none here because Read checks them
    /// with locals instead. As a public struct field, it can be changed directly without going
    /// through the setter.
    /// </summary>
    public Isset __isset;
    [Serializable]
    public struct Isset {
      public bool defaultEnabled;
    }

    public MissionVolume() {
    }

    /// <summary>
    /// Sets only the required fields, so __isset.defaultEnabled stays false and Write omits field 7
    /// until DefaultEnabled is assigned.
    /// </summary>
    public MissionVolume(string waveGroupId, string volumeId, int x1, int y1, int x2, int y2) : this() {
      this.WaveGroupId = waveGroupId;
      this.VolumeId = volumeId;
      this.X1 = x1;
      this.Y1 = y1;
      this.X2 = x2;
      this.Y2 = y2;
    }

    public string WaveGroupId { get; set; }

    public string VolumeId { get; set; }

    public int X1 { get; set; }

    public int Y1 { get; set; }

    public int X2 { get; set; }

    public int Y2 { get; set; }

    public string DefaultEnabled
    {
      get
      {
        return _defaultEnabled;
      }
      set
      {
        // Any assignment sets the flag, even null. Write still skips field 7 for null because it
        // tests both conditions.
        __isset.defaultEnabled = true;
        this._defaultEnabled = value;
      }
    }

    public void Read (TProtocol iprot)
    {
      // Locals track only the six required fields. DefaultEnabled has no local because its absence
      // is allowed.
      bool isset_waveGroupId = false;
      bool isset_volumeId = false;
      bool isset_x1 = false;
      bool isset_y1 = false;
      bool isset_x2 = false;
      bool isset_y2 = false;
      TField field;
      iprot.ReadStructBegin();
      while (true)
      {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) { 
          break;
        }
        switch (field.ID)
        {
          case 1:
            if (field.Type == TType.String) {
              WaveGroupId = iprot.ReadString();
              isset_waveGroupId = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 2:
            if (field.Type == TType.String) {
              VolumeId = iprot.ReadString();
              isset_volumeId = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          // Coordinates are stored as read, with no range or ordering check between the pairs.
          case 3:
            if (field.Type == TType.I32) {
              X1 = iprot.ReadI32();
              isset_x1 = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 4:
            if (field.Type == TType.I32) {
              Y1 = iprot.ReadI32();
              isset_y1 = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 5:
            if (field.Type == TType.I32) {
              X2 = iprot.ReadI32();
              isset_x2 = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 6:
            if (field.Type == TType.I32) {
              Y2 = iprot.ReadI32();
              isset_y2 = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          // Field 7 goes through the property setter, so reading it also sets
          // __isset.defaultEnabled. If field 7 is absent, the flag and value already on this
          // instance stay as they were.
          case 7:
            if (field.Type == TType.String) {
              DefaultEnabled = iprot.ReadString();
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
      // Checked only after the Stop marker, in field-ID order. For example, a stream with fields 1
      // to 5 only passes the first five checks and throws at the Y2 check.
      if (!isset_waveGroupId)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_volumeId)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_x1)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_y1)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_x2)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_y2)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
    }

    public void Write(TProtocol oprot) {
      TStruct struc = new TStruct("MissionVolume");
      oprot.WriteStructBegin(struc);
      TField field = new TField();
      field.Name = "waveGroupId";
      field.Type = TType.String;
      field.ID = 1;
      oprot.WriteFieldBegin(field);
      oprot.WriteString(WaveGroupId);
      oprot.WriteFieldEnd();
      field.Name = "volumeId";
      field.Type = TType.String;
      field.ID = 2;
      oprot.WriteFieldBegin(field);
      oprot.WriteString(VolumeId);
      oprot.WriteFieldEnd();
      field.Name = "x1";
      field.Type = TType.I32;
      field.ID = 3;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32(X1);
      oprot.WriteFieldEnd();
      field.Name = "y1";
      field.Type = TType.I32;
      field.ID = 4;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32(Y1);
      oprot.WriteFieldEnd();
      field.Name = "x2";
      field.Type = TType.I32;
      field.ID = 5;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32(X2);
      oprot.WriteFieldEnd();
      field.Name = "y2";
      field.Type = TType.I32;
      field.ID = 6;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32(Y2);
      oprot.WriteFieldEnd();
      // For example, DefaultEnabled = null sets the flag but fails the null test, so field 7 is
      // not written and a reader sees it as absent.
      if (DefaultEnabled != null && __isset.defaultEnabled) {
        field.Name = "defaultEnabled";
        field.Type = TType.String;
        field.ID = 7;
        oprot.WriteFieldBegin(field);
        oprot.WriteString(DefaultEnabled);
        oprot.WriteFieldEnd();
      }
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    /// <summary>
    /// Appending a null string adds nothing, so an unset DefaultEnabled shows as an empty value
    /// after its label.
    /// </summary>
    public override string ToString() {
      StringBuilder __sb = new StringBuilder("MissionVolume(");
      __sb.Append("WaveGroupId: ");
      __sb.Append(WaveGroupId);
      __sb.Append(",VolumeId: ");
      __sb.Append(VolumeId);
      __sb.Append(",X1: ");
      __sb.Append(X1);
      __sb.Append(",Y1: ");
      __sb.Append(Y1);
      __sb.Append(",X2: ");
      __sb.Append(X2);
      __sb.Append(",Y2: ");
      __sb.Append(Y2);
      __sb.Append(",DefaultEnabled: ");
      __sb.Append(DefaultEnabled);
      __sb.Append(")");
      return __sb.ToString();
    }
  }

}
