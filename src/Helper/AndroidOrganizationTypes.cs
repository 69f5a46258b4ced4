/*
 * Android organization labels; Custom is listed last but holds zero.
 */
namespace BackupInfoParse.Helper
{
  public enum AndroidOrganizationTypes
  {
    Work = 1,
    Other = 2,
    Custom = 0,
  }
}
