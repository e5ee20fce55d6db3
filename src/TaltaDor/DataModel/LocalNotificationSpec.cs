/*
 * Describes one local notification by an id, a LocalNotificationType, an integer value, and title
 * and message keys, and moves it to and from a Thrift protocol. Write emits fields 1 to 5 in
 * order, then a stop marker. Read takes the fields in any order and skips unknown IDs and wrong
 * wire types. It throws INVALID_DATA if any of the five did not arrive. The enum travels as an I32
 * and is cast in both directions.
 */
namespace TaltaDor.DataModel
{
  
  [System.Serializable()]
  public class LocalNotificationSpec : Thrift.Protocol.TAbstractBase, Thrift.Protocol.TBase
  {
    public LocalNotificationSpec()
    {
    }

    /// <summary>
    /// Assigns all five values as given, with no checks on the strings or the integer.
    /// </summary>
    public LocalNotificationSpec(string notificationId, LocalNotificationType type, int value, string titleKey, string messageKey) : this()
    {
      this.NotificationId = notificationId;
      this.Type = type;
      this.Value = value;
      this.TitleKey = titleKey;
      this.MessageKey = messageKey;
    }

    public string NotificationId { get; set; }

    public LocalNotificationType Type { get; set; }

    public int Value { get; set; }

    public string TitleKey { get; set; }

    public string MessageKey { get; set; }

    /// <summary>
    /// Fills this instance from one struct using local presence flags, so values from a previous
    /// Read or the constructor do not satisfy the required checks.
    /// </summary>
    public void Read(Thrift.Protocol.TProtocol iprot)
    {
      bool isSetNotificationId = false;
      bool isSetType = false;
      bool isSetValue = false;
      bool isSetTitleKey = false;
      bool isSetMessageKey = false;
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
              this.NotificationId = iprot.ReadString();
              isSetNotificationId = true;
            }
            else
            {
              Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 2:
            if (field.Type == Thrift.Protocol.TType.I32)
            {
              // The cast accepts any I32, so a number with no LocalNotificationType member is
              // stored as is rather than rejected.
              this.Type = (LocalNotificationType)iprot.ReadI32();
              isSetType = true;
            }
            else
            {
              Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 3:
            if (field.Type == Thrift.Protocol.TType.I32)
            {
              this.Value = iprot.ReadI32();
              isSetValue = true;
            }
            else
            {
              Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 4:
            if (field.Type == Thrift.Protocol.TType.String)
            {
              this.TitleKey = iprot.ReadString();
              isSetTitleKey = true;
            }
            else
            {
              Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 5:
            if (field.Type == Thrift.Protocol.TType.String)
            {
              this.MessageKey = iprot.ReadString();
              isSetMessageKey = true;
            }
            else
            {
              Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          // Unrecognised field IDs are skipped, so extra fields in the input are tolerated.
          default:
            Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
            break;
        }
        iprot.ReadFieldEnd();
      }
      // The five checks run in ID order after the struct end. For a struct holding only fields 1
      // and 3, the throw comes from the missing Type check, and NotificationId and Value remain
      // set on the instance.
      iprot.ReadStructEnd();
      if (!isSetNotificationId)
        throw new Thrift.Protocol.TProtocolException(Thrift.Protocol.TProtocolException.INVALID_DATA);
      if (!isSetType)
        throw new Thrift.Protocol.TProtocolException(Thrift.Protocol.TProtocolException.INVALID_DATA);
      if (!isSetValue)
        throw new Thrift.Protocol.TProtocolException(Thrift.Protocol.TProtocolException.INVALID_DATA);
      if (!isSetTitleKey)
        throw new Thrift.Protocol.TProtocolException(Thrift.Protocol.TProtocolException.INVALID_DATA);
      if (!isSetMessageKey)
        throw new Thrift.Protocol.TProtocolException(Thrift.Protocol.TProtocolException.INVALID_DATA);
    }

    /// <summary>
    /// Writes all five fields with no presence tracking, so an instance built with the empty
    /// constructor is written with whatever values its properties hold.
    /// </summary>
    public void Write(Thrift.Protocol.TProtocol oprot)
    {
      Thrift.Protocol.TStruct struc = new Thrift.Protocol.TStruct("LocalNotificationSpec");
      oprot.WriteStructBegin(struc);
      Thrift.Protocol.TField field = new Thrift.Protocol.TField();
      field.Name = "notificationId";
      field.Type = Thrift.Protocol.TType.String;
      field.ID = 1;
      oprot.WriteFieldBegin(field);
      oprot.WriteString(this.NotificationId);
      oprot.WriteFieldEnd();
      field.Name = "type";
      field.Type = Thrift.Protocol.TType.I32;
      field.ID = 2;
      oprot.WriteFieldBegin(field);
      // Written as the enum's underlying integer, which matches the I32 type Read expects for ID
      // 2.
      oprot.WriteI32((int)this.Type);
      oprot.WriteFieldEnd();
      field.Name = "value";
      field.Type = Thrift.Protocol.TType.I32;
      field.ID = 3;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32(this.Value);
      oprot.WriteFieldEnd();
      field.Name = "titleKey";
      field.Type = Thrift.Protocol.TType.String;
      field.ID = 4;
      oprot.WriteFieldBegin(field);
      oprot.WriteString(this.TitleKey);
      oprot.WriteFieldEnd();
      field.Name = "messageKey";
      field.Type = Thrift.Protocol.TType.String;
      field.ID = 5;
      oprot.WriteFieldBegin(field);
      oprot.WriteString(this.MessageKey);
      oprot.WriteFieldEnd();
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    /// <summary>
    /// Appends the enum by member name, or as a number when the value has no defined member; a null
    /// string adds nothing.
    /// </summary>
    public override string ToString()
    {
      System.Text.StringBuilder sb = new System.Text.StringBuilder("LocalNotificationSpec(");
      sb.Append("NotificationId: ");
      sb.Append(this.NotificationId);
      sb.Append(",Type: ");
      sb.Append(this.Type);
      sb.Append(",Value: ");
      sb.Append(this.Value);
      sb.Append(",TitleKey: ");
      sb.Append(this.TitleKey);
      sb.Append(",MessageKey: ");
      sb.Append(this.MessageKey);
      sb.Append(")");
      return sb.ToString();
    }
  }
}
