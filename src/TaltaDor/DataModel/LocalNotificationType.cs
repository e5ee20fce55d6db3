/*
 * Notification kinds numbered from one; zero has no name.
 */
namespace TaltaDor.DataModel
{
  public enum LocalNotificationType
  {
    Timed = 1,
    Daily = 2
  }
}
