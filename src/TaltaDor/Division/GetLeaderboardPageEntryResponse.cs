/*
 * Returns the outcome of a leaderboard entry lookup: a required success flag and an optional
 * LeaderboardPageEntry. Read throws if the flag is missing but accepts a response without an
 * entry. Write always sends the flag, and sends the entry only when it was assigned and is
 * non-null. PageEntry's setter records that assignment in __isset, which Write consults.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Thrift;
using Thrift.Protocol;

namespace TaltaDor.Division {
  [Serializable]
  public class GetLeaderboardPageEntryResponse : TAbstractBase, TBase {

    /// <summary>
    /// Required field 1. It is written even when never assigned, in which case false goes out.
    /// </summary>
    public bool Success { get; set; }

    private LeaderboardPageEntry _pageEntry;
    public LeaderboardPageEntry PageEntry {
      get {
        return _pageEntry;
      }
      set {
        // Marked even when null is assigned; Write's null check keeps such an entry off the wire.
        __isset.pageEntry = true;
        this._pageEntry = value;
      }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset {
      public bool pageEntry;
    }

    public GetLeaderboardPageEntryResponse() {
    }

    public void Read (TProtocol iprot) {
      bool isset_success = false;
      TField field;
      iprot.ReadStructBegin();
      while (true) {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) {
          break;
        }
        switch (field.ID) {
          case 1:
            if (field.Type == TType.Bool) {
              Success = iprot.ReadBool();
              isset_success = true;
            } else {
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 2:
            if (field.Type == TType.Struct) {
              // Assigned through the property so __isset.pageEntry is set, then filled in place by
              // the entry's own Read, which throws if any of its fields is missing.
              PageEntry = new LeaderboardPageEntry();
              PageEntry.Read(iprot);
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
      if (!isset_success)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
    }

    public void Write(TProtocol oprot) {
      TStruct struc = new TStruct("GetLeaderboardPageEntryResponse");
      oprot.WriteStructBegin(struc);
      TField field = new TField();
      field.Name = "success";
      field.Type = TType.Bool;
      field.ID = 1;
      oprot.WriteFieldBegin(field);
      oprot.WriteBool(Success);
      oprot.WriteFieldEnd();
      // Sending needs both an entry and the flag. Clearing __isset.pageEntry, which is public,
      // drops a present entry from the output.
      if (PageEntry != null && __isset.pageEntry) {
        field.Name = "pageEntry";
        field.Type = TType.Struct;
        field.ID = 2;
        oprot.WriteFieldBegin(field);
        PageEntry.Write(oprot);
        oprot.WriteFieldEnd();
      }
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    public override string ToString() {
      StringBuilder __sb = new StringBuilder("GetLeaderboardPageEntryResponse(");
      __sb.Append("Success: ");
      __sb.Append(this.Success);
      __sb.Append(",PageEntry: ");
      __sb.Append(this.PageEntry == null ? "<null>" : this.PageEntry.ToString());
      __sb.Append(")");
      return __sb.ToString();
    }
  }
}
