/*
 * Exposes a numeric module id and three short string values shared across the data model.
 */
using Thrift.Protocol;

namespace TaltaDor.DataModel
{
  public static class DataModelConstants
  {
    public static int moduleId = 1001;
    public static string BattleEnergy = "BE";
    public static string Iso8 = "iso8";
    public static string Asc = "ASC";
  }
}
