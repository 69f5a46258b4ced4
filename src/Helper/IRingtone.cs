/*
 * Read-only ringtone description with id, name, remote and local paths, duration, size and media
 * kind; only RingLib can be set.
 */
using System;

namespace BackupInfoParse.Helper
{
  public interface IRingtone
  {
    long ID { get; }

    string Name { get; }

    string RemotePath { get; }

    string LocalPath { get; }

    int Duration { get; }

    bool IsSystem { get; }

    MediaKind RingtoneType { get; }

    string Type { get; }

    long Size { get; }

    string RingLib { get; set; }
  }
}
