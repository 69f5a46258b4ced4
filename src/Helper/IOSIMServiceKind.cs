/*
 * iOS instant-messaging service kinds, numbered from zero, with Custom last.
 */
namespace BackupInfoParse.Helper
{
  public enum IOSIMServiceKind
  {
    AIM,
    GoogleTalk,
    Yahoo,
    MSN,
    ICQ,
    Jabber,
    Skype,
    QQ,
    Facebook,
    GaduGadu,
    Custom,
  }
}
