/*
 * iOS date labels; Anniversary is zero and so the default.
 */
namespace BackupInfoParse.Helper
{
  public enum IOSDateKind
  {
    Anniversary,
    Other,
    Custom,
  }
}
