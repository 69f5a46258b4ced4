/*
 * iOS labels for an instant-messaging entry, with Home first at zero.
 */
namespace BackupInfoParse.Helper
{
  public enum IOSIMType
  {
    Home,
    Work,
    Other,
    Custom,
  }
}
