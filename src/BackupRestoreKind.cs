/*
 * Each value is a separate bit, so values can be OR-ed together.
 */
namespace BackupInfoParse
{
  public enum BackupRestoreKind
  {
    CrossVersion = 1,
    NoCrossVersion = 2,
    CrossPlatform = 4,
    NoCrossPlatform = 8,
  }
}
