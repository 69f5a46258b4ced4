/*
 * Bit values for ringtone uses: MusicRing 129 is Music 128 plus Ring 1, MusicRingNotif 131 also
 * adds Notif 2, and All 255 sets the low eight bits.
 */
namespace BackupInfoParse.Helper
{
  public enum MediaKind
  {
    Default = 0,
    Ring = 1,
    Notif = 2,
    Alarm = 4,
    Mail = 8,
    Calendar = 16,
    Reminder = 32,
    Fetion = 64,
    Music = 128,
    MusicRing = 129,
    MusicRingNotif = 131,
    All = 255,
  }
}
