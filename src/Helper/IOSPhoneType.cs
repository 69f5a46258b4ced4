/*
 * iOS phone labels; Mobile is zero and so the default.
 */
namespace BackupInfoParse.Helper
{
  public enum IOSPhoneType
  {
    Mobile,
    iPhone,
    Home,
    Work,
    Main,
    HomeFAX,
    WorkFAX,
    Pager,
    Other,
    OtherFAX,
    Custom,
  }
}
