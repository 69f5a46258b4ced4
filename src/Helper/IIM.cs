/*
 * Contract for one instant-messaging entry with a read-only display name.
 */
namespace BackupInfoParse.Helper
{
  public interface IIM
  {
    int ID { get; }

    string Value { get; set; }

    string IMName { get; }
  }
}
