/*
 * Contract for one contact: name parts, photo, birthday, and many-valued details held in lists and
 * a dictionary.
 */
using System;
using System.Collections.Generic;

namespace BackupInfoParse.Helper
{
  public interface IContactPerson
  {
    int ID { get; set; }

    Name Name { get; }

    string FormattedName { get; set; }

    IContactPhoto Photo { get; }

    bool Starred { get; set; }

    DateTime Birthday { get; set; }

    List<IPhoneNumber> Phones { get; }

    List<IIM> IMs { get; }

    List<IPostalAddress> PostalAddresses { get; }

    List<IEmail> Emails { get; }

    List<IOrganization> Organizations { get; }

    List<IDateEvent> DateEvents { get; }

    ContactNote Note { get; }

    NickName NickName { get; }

    /// <summary>
    /// Keyed by an int, so the dictionary holds at most one group per key; like the lists, it is
    /// read-only as a property and changed in place.
    /// </summary>
    Dictionary<int, IContactGroup> Groups { get; }

    List<IWebsite> Websites { get; }
  }
}
