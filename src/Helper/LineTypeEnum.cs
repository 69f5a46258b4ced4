/*
 * Internal message line states: drafts, failed sends, received, sent and unread.
 */
namespace BackupInfoParse.Helper
{
  internal enum LineTypeEnum
  {
    Drafts,
    SendFail,
    Receive,
    Send,
    SmsUnread,
  }
}
