/*
 * iOS email labels, with Home first at zero and Custom last.
 */
namespace BackupInfoParse.Helper
{
  public enum IOSEmailType
  {
    Home,
    Work,
    Other,
    Custom,
  }
}
