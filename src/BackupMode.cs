/*
 * Names whether a backup run was started by hand or automatically.
 */
namespace BackupInfoParse
{
  public enum BackupMode
  {
    Manual,
    Auto,
  }
}
