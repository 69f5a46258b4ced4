/*
 * Contract for a postal address split into country, country code, province, city, street and
 * postcode; ID and PostalAddressName have only getters.
 */
namespace BackupInfoParse.Helper
{
  public interface IPostalAddress
  {
    int ID { get; }

    string Country { get; set; }

    string City { get; set; }

    string Street { get; set; }

    string Province { get; set; }

    string Postcode { get; set; }

    string CountryCode { get; set; }

    string PostalAddressName { get; }
  }
}
