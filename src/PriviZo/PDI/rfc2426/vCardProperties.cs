namespace PriviZo.PDI.rfc2426
{
    using System;

    /// <summary>
    /// N, with the phonetic names of X-PHONETIC-FIRST-NAME and its siblings.
    /// </summary>
    public class Name
    {
        public string LastName { get; set; }
        public string FirstName { get; set; }
        public string MiddleName { get; set; }
        public string HonorificPerfix { get; set; }
        public string HonorificSuffix { get; set; }
        public string FirstPhonetic { get; set; }
        public string MiddlePhonetic { get; set; }
        public string LastPhonetic { get; set; }
    }

    public class PhoneNumber
    {
        public string Number { get; set; }
        public PhoneNumberType_enum NumberType { get; set; }
        public string CustomType { get; set; }
    }

    public class EmailAddress
    {
        public string Email { get; set; }
        public EmailAddressType_enum EmailType { get; set; }
        public string CustomType { get; set; }
    }

    /// <summary>
    /// ADR: post office box; extended address (not kept); street; locality; region; postal code;
    /// country.
    /// </summary>
    public class DeliveryAddress
    {
        public string PostOfficeAddress { get; set; }
        public string Street { get; set; }
        public string Locality { get; set; }
        public string Region { get; set; }
        public string PostalCode { get; set; }
        public string Country { get; set; }
        public DeliveryAddressType_enum AddressType { get; set; }
        public string CustomType { get; set; }
    }

    public class Url
    {
        public string Data { get; set; }
        public UrlType_enum AddressType { get; set; }
        public string CustomType { get; set; }
    }

    /// <summary>
    /// An instant messaging account. Label is the service (AIM, QQ, Skype...), empty when the card
    /// names none.
    /// </summary>
    public class IMAddress
    {
        public string Address { get; set; }
        public string Label { get; set; } = string.Empty;
        public IMType_enum Type { get; set; }
        public string CustomName { get; set; }
    }

    public class Date
    {
        public DateTime DateValue { get; set; }
        public DateType_enum DateType { get; set; }
        public string CustomType { get; set; }
    }

    public class ContactRelated
    {
        public string RelatedName { get; set; }
        public RelatedKind Kind { get; set; }
        public string Label { get; set; }
    }

    /// <summary>
    /// One ORG: the organization's name as Title, its unit as Location.
    /// </summary>
    public class OrganizationEx
    {
        public string Title { get; set; }
        public string Location { get; set; }
        public string Label { get; set; }
    }

    public class Note
    {
        public string Data { get; set; }
    }

    public class NickName
    {
        public string Data { get; set; }
    }
}
