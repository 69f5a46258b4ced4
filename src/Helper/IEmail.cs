/*
 * Contract for one email entry; EmailName has only a getter.
 */
namespace BackupInfoParse.Helper
{
  public interface IEmail
  {
    int ID { get; set; }

    string Value { get; set; }

    string EmailName { get; }
  }
}
