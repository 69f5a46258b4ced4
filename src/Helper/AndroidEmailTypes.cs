/*
 * Android email labels; Custom is zero, and values follow declaration order.
 */
namespace BackupInfoParse.Helper
{
  public enum AndroidEmailTypes
  {
    Custom,
    Home,
    Work,
    Other,
    Mobile,
  }
}
