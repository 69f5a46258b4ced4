/*
 * iOS website labels; HomePage is zero and so the default.
 */
namespace BackupInfoParse.Helper
{
  public enum IOSWebKind
  {
    HomePage,
    Work,
    Home,
    Other,
    Custom,
  }
}
