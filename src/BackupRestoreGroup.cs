/*
 * Coarse categories into which backup and restore items are grouped.
 */
namespace BackupInfoParse
{
  public enum BackupRestoreGroup
  {
    PIM,
    System,
    Third,
    Other,
    Custom,
  }
}
