/*
 * Identifies the data module that a backup or restore step handles.
 */
namespace BackupInfoParse
{
  public enum BackupRestoreModule
  {
    Application = 0,
    ApplicationRecord = 1,
    AddressBook = 2,
    Calendar = 3,
    SMS = 4,
    CallHistory = 5,
    Note = 6,
    Photo = 7,
    PhotoLibrary = 8,
    WallPaper = 9,
    BookMark = 10,
    Books = 11,
    Media = 12,
    Themes = 13,
    Ring = 14,
    /// <summary>
    /// Values 0 to 14 are a contiguous run, and the rest start here at 1000. UnKnown sits apart at
    /// 9999, so stored integers keep their meaning even if members are reordered.
    /// </summary>
    UnSupport = 1000,
    Mail = 1001,
    UISounds = 1002,
    Safari = 1003,
    Mydisk = 1004,
    Wedict = 1005,
    Winter = 1006,
    Kingsoft = 1007,
    Deamon91 = 1008,
    Iphonerecorder = 1009,
    Iphonevideorecorder = 1010,
    Rssnews = 1011,
    Clock = 1012,
    Weather = 1013,
    Stocks = 1014,
    Voicememory = 1015,
    Maps = 1016,
    Mapscache = 1017,
    Voicemail = 1018,
    Webclips = 1019,
    Worldclock = 1020,
    Youtube = 1021,
    Wifi = 1022,
    Settings = 1023,
    UnKnown = 9999,
  }
}
