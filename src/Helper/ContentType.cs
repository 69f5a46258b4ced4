/*
 * Format of a text body: plain, HTML, or Unknow for anything else.
 */
namespace BackupInfoParse.Helper
{
  public enum ContentType
  {
    Plain,
    Html,
    Unknow,
  }
}
