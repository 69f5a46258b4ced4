/*
 * Contract for one organization entry with a title, a location and a primary flag.
 */
namespace BackupInfoParse.Helper
{
  public interface IOrganization
  {
    int ID { get; }

    string Title { get; set; }

    string Location { get; set; }

    bool Primary { get; set; }

    string OrgName { get; }
  }
}
