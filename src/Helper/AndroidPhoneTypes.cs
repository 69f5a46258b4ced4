/*
 * Android phone number labels, numbered from zero with CustomTel first.
 */
namespace BackupInfoParse.Helper
{
  public enum AndroidPhoneTypes
  {
    CustomTel,
    HomeTel,
    MobileTel,
    WorkTel,
    WorkFax,
    HomeFax,
    Pager,
    OtherTel,
  }
}
