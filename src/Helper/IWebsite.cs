/*
 * Contract for one website entry with a read-only display name.
 */
namespace BackupInfoParse.Helper
{
  public interface IWebsite
  {
    int ID { get; }

    string Value { get; set; }

    string WebsiteName { get; }
  }
}
