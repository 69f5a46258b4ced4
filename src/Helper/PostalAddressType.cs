/*
 * Postal address labels, with Home first at zero and Custom last.
 */
namespace BackupInfoParse.Helper
{
  public enum PostalAddressType
  {
    Home,
    Work,
    Other,
    Custom,
  }
}
