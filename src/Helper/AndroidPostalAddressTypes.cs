/*
 * Android postal address labels, with Custom first at zero.
 */
namespace BackupInfoParse.Helper
{
  public enum AndroidPostalAddressTypes
  {
    Custom,
    Home,
    Work,
    Other,
  }
}
