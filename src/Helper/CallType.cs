/*
 * Call direction and outcome; Unknown is zero and so the default.
 */
namespace BackupInfoParse.Helper
{
  public enum CallType
  {
    Unknown,
    OUT_ACCEPT,
    OUT_MISSED,
    IN_ACCEPT,
    IN_MISSED,
  }
}
