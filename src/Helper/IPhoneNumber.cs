/*
 * Contract for a phone entry: the raw number plus a read-only formatted form and label.
 */
namespace BackupInfoParse.Helper
{
  public interface IPhoneNumber
  {
    int ID { get; set; }

    string Number { get; set; }

    string FormatNumber { get; }

    string PhoneName { get; }
  }
}
