/*
 * Contract for the parts of a person's name; every part is settable, FullName included.
 */
namespace BackupInfoParse.Helper
{
  public interface IName
  {
    string FirstName { get; set; }

    string LastName { get; set; }

    string MiddleName { get; set; }

    string FullName { get; set; }

    string HonorificPerfix { get; set; }

    string HonorificSuffix { get; set; }
  }
}
