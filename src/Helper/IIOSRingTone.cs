/*
 * Ringtone contract adding a key, text, a string-pair group and a RingType source.
 */
using System.Collections.Generic;

namespace BackupInfoParse.Helper
{
  public interface IIOSRingTone : IRingtone
  {
    string Key { get; }

    string Text { get; }

    KeyValuePair<string, string> Group { get; }

    RingType RingType { get; }
  }
}
