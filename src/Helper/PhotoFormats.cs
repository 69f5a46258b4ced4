/*
 * Photo size variants, with ORIGINAL as zero and the default.
 */
namespace BackupInfoParse.Helper
{
  public enum PhotoFormats
  {
    ORIGINAL,
    MEDIUM,
    THUMBNAIL,
  }
}
