/*
 * Hooks called before and after writing, and after reading.
 */
namespace BackupInfoParse
{
  public interface ISerializerCallback
  {
    void Serializing();

    void Serialized();

    void Deserialized();
  }
}
