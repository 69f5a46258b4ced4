/*
 * Message box numbers start at 1, so zero matches no member.
 */
namespace BackupInfoParse.Helper
{
  public enum SmsCollectionTypes
  {
    INBOX = 1,
    SENT = 2,
    DRAFT = 3,
    OUTBOX = 4,
    FAILED = 5,
    WASTEBASKET = 6,
    SENDING = 7,
  }
}
