namespace PriviZo.PDI.rfc2426
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;

    /// <summary>
    /// One contact of a vCard file. Properties a card lacks stay null (BirthDate:
    /// DateTime.MinValue); the lists are never null.
    /// </summary>
    public class vCardEx
    {
        public string UID { get; set; }
        public string FormattedName { get; set; }
        public Name Name { get; set; }
        /// <summary>ORG as written, its parts joined with ';'.</summary>
        public string Organization { get; set; }
        /// <summary>TITLE.</summary>
        public string Department { get; set; }
        public string Category { get; set; }
        public DateTime BirthDate { get; set; } = DateTime.MinValue;
        public Image Photo { get; set; }
        /// <summary>X-RINGTONE.</summary>
        public string CustomRingtone { get; set; }
        /// <summary>X-STARRED: 1 or true.</summary>
        public bool Starred { get; set; }

        public List<OrganizationEx> Organizations { get; } = new List<OrganizationEx>();
        public List<Note> Notes { get; } = new List<Note>();
        public List<Date> Dates { get; } = new List<Date>();
        public List<NickName> NickNames { get; } = new List<NickName>();
        public List<Url> Urls { get; } = new List<Url>();
        public List<DeliveryAddress> Addresses { get; } = new List<DeliveryAddress>();
        public List<PhoneNumber> PhoneNumbers { get; } = new List<PhoneNumber>();
        public List<EmailAddress> EmailAddresses { get; } = new List<EmailAddress>();
        public List<IMAddress> IMAddresses { get; } = new List<IMAddress>();
        public List<ContactRelated> ContactRelateds { get; } = new List<ContactRelated>();
    }
}
