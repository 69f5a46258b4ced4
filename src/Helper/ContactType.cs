/*
 * Tells whether a contact entry is a person or a company.
 */
namespace BackupInfoParse.Helper
{
  public enum ContactType
  {
    Person,
    Company,
  }
}
