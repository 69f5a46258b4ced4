/*
 * Android instant-messaging labels, numbered from zero in declaration order.
 */
namespace BackupInfoParse.Helper
{
  public enum AndroidIMType
  {
    Custom,
    AIM,
    WindowsLive,
    Yahoo,
    Skype,
    QQ,
    GooleTalk,
    ICQ,
    Jabber,
    Fetion,
    MSN,
  }
}
