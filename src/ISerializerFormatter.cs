/*
 * A pluggable wire format that writes an object to a stream and reads one back given extra types.
 */
using System;
using System.IO;

namespace BackupInfoParse
{
  public interface ISerializerFormatter
  {
    void Serialize(Stream stream, object instance);

    object Deserialize(Stream stream, Type[] extraTypes);
  }
}
