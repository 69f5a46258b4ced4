/*
 * Outcome of a backup or restore step; Success is zero, the default.
 */
namespace BackupInfoParse
{
  public enum BackupRestoreResult
  {
    Success,
    Fail,
    Cancel,
    NotSupport,
    NoData,
  }
}
