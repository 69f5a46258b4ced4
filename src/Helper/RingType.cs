/*
 * Two ringtone sources, with system as zero and so the default.
 */
namespace BackupInfoParse.Helper
{
  public enum RingType
  {
    system,
    itunes,
  }
}
