/*
 * Turns a parsed vCard into an IOSContactPerson. BuildContactFromvCard fills in the name,
 * nickname, organization, job title, notes, birthday and photo itself. It then calls one private
 * builder per repeated field: emails, phones, websites, addresses, IMs, dates and related people.
 * Each builder maps the library's type enum onto the matching iOS enum and appends a new item to
 * the person's collection, and types it does not list become Custom with the card's custom label;
 * phones without a custom label are the exception and fall back to Other. Organizations from the
 * card are written into the note text at the end.
 */
using System;
using System.Linq;
using System.Drawing;
using PriviZo.PDI.rfc2426;


namespace BackupInfoParse.Helper
{
    public class IOSVcardConverter : VcardConverter
    {
        #region 从vcard生成对像

        public override IContactPerson BuildContactFromvCard(vCardEx cardTool)
        {
            // A null card yields null instead of a contact.
            if (cardTool == null)
            {
                return null;
            }
            IOSContactPerson person = new IOSContactPerson();

            // The ID comes from RandomHelper.Next() rather than from anything in the card, so it
            // does not depend on the card's content.
            person.ID = RandomHelper.Next();

            if (cardTool.Name != null)
            {

                // First and last names are crossed over: the card's LastName and LastPhonetic go
                // into FirstName and FirstPhonetic, and its FirstName and FirstPhonetic go into
                // LastName and LastPhonetic. Middle parts and honorifics are copied straight
                // across.
                person.Name.FirstName = cardTool.Name.LastName;
                person.FirstPhonetic = cardTool.Name.LastPhonetic;
                person.Name.LastName = cardTool.Name.FirstName;
                person.LastPhonetic = cardTool.Name.FirstPhonetic;
                person.Name.HonorificPerfix = cardTool.Name.HonorificPerfix;
                person.Name.HonorificSuffix = cardTool.Name.HonorificSuffix;
                person.Name.MiddleName = cardTool.Name.MiddleName;
                person.MiddlePhonetic = cardTool.Name.MiddlePhonetic;
            }


            // FormattedName stands in for the name only when the card has no first, middle or last
            // name. In that case it is stored as FormattedName and also as LastName, so FN "Front
            // Desk" with an empty N gives LastName "Front Desk".
            if (!String.IsNullOrEmpty(cardTool.FormattedName)
                && string.IsNullOrEmpty(person.Name.FirstName)
                && string.IsNullOrEmpty(person.Name.LastName)
                && string.IsNullOrEmpty(person.Name.MiddleName))
            {
                person.FormattedName = cardTool.FormattedName;
                person.Name.LastName = cardTool.FormattedName;
            }

            // A contact still lacking both first and last name takes the raw Organization text as
            // LastName, before that text is split below. For example, "Acme;Sales" becomes
            // LastName "Acme;Sales", while Organization and Department become "Acme" and "Sales".
            if (string.IsNullOrEmpty(person.Name.LastName) && string.IsNullOrEmpty(person.Name.FirstName))
            {
                person.Name.LastName = cardTool.Organization;
            }


            // Nicknames are joined with commas in card order, and a comma is added only once the
            // text is non-empty: "Bob" then "Rob" gives "Bob,Rob".
            if (cardTool.NickNames.Count > 0)
            {
                foreach (var nickName in cardTool.NickNames)
                {
                    if (!string.IsNullOrEmpty(person.NickName.Name))
                    {
                        person.NickName.Name += ",";
                    }
                    person.NickName.Name += nickName.Data;
                }
            }

            if (!String.IsNullOrEmpty(cardTool.Organization))
            {
                // ORG text with semicolons is split and its empty pieces dropped; the first piece
                // becomes Organization, the second becomes Department, and any further pieces are
                // ignored. So "Acme;;Sales;East" gives Acme and Sales, ";Sales" gives Organization
                // "Sales", and a bare ";" leaves both unset.
                if (cardTool.Organization.Contains(";"))
                {
                    //IOS Organization要分Organization部门描述
                    string[] des = cardTool.Organization.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                    if (des.Length >= 2)
                    {
                        person.Organization = des[0];
                        person.Department = des[1];
                    }
                    else if (des.Length > 0)
                    {
                        person.Organization = des[0];
                    }
                }
                else
                {
                    person.Organization = cardTool.Organization;
                }
            }
            // The card's Department value is stored as the contact's JobTitle, not as its
            // Department.
            if (!String.IsNullOrEmpty(cardTool.Department))
            {
                person.JobTitle = cardTool.Department;
            }

            #region 备注
            // Notes are joined with a blank line (two CRLF pairs) between them; the separator is
            // added only when text is already present.
            if (cardTool.Notes.Count > 0)
            {
                foreach (var n in cardTool.Notes)
                {
                    if (!string.IsNullOrEmpty(person.Note.Note))
                    {
                        person.Note.Note += "\r\n\r\n";
                    }
                    person.Note.Note += n.Data;
                }
            }
            #endregion
            // DateTime.MinValue marks a card without a birthday, so Birthday is left untouched in
            // that case.
            if (cardTool.BirthDate != DateTime.MinValue)
            {
                person.Birthday = cardTool.BirthDate;
            }
            #region email
            // Each builder below only appends to its own collection on person, so their relative
            // order does not change the result.
            BuildEmailFormVcard(person, cardTool);
            #endregion

            #region phone            
            BuildPhoneFormVcard(person, cardTool);
            #endregion

            #region website
            BuildWebsiteFormVcard(person, cardTool);
            #endregion

            #region address
            BuildPosAddressFormVcard(person, cardTool);
            #endregion

            #region IM
            BuildIMFormVcard(person, cardTool);
            #endregion

            #region  date event
            BuilDateEventFormVcard(person, cardTool);
            #endregion

            #region related
            BuilContactRelatedFormVcard(person, cardTool);
            #endregion
            if (!string.IsNullOrEmpty(cardTool.Category))
            {
                string[] categories = cardTool.Category.Split(',');               
            }

            // The image is cloned so that the contact holds its own Image object rather than the
            // card's.
            if (cardTool.Photo != null)
            {
                person.Photo.Data = (Image)cardTool.Photo.Clone();
            }
            #region org
            //IOS的ORG存在备注里
            bool hasAdd = false;
            // Organizations are appended to Note.Note after the notes above. A header line is
            // written once before the first entry, after a newline if the note already has text.
            // Each entry then goes on its own line as "Label:Title", or just Title when Label is
            // empty; for example, label "Work" with title "Acme" adds a newline and "Work:Acme".
            foreach (var org in cardTool.Organizations)
            {
                if (!hasAdd)
                {
                    if (!string.IsNullOrEmpty(person.Note.Note))
                    {
                        person.Note.Note += Environment.NewLine;
                    }
                    person.Note.Note += "组织";
                    hasAdd = true;
                }
                string label = string.IsNullOrEmpty(org.Label) ? "" : org.Label + ":";
                person.Note.Note += Environment.NewLine + label + org.Title;
            }
            #endregion
            return person;
        }

        /// <summary>
        /// Creates one IOSEmail per card address. work, home and other map to their iOS
        /// counterparts; any other type becomes Custom with the card's CustomType as Label, and if
        /// that label is empty, EmailName falls back to "Custom".
        /// </summary>
        private void BuildEmailFormVcard(IOSContactPerson person
            , vCardEx cardTool)
        {
            if (cardTool.EmailAddresses.Count > 0)
            {
                IOSEmail email;
                foreach (var em in cardTool.EmailAddresses)
                {
                    email = new IOSEmail();
                    email.Value = em.Email;
                    switch (em.EmailType)
                    {
                        case (EmailAddressType_enum.work):
                            email.EmailType = IOSEmailType.Work;
                            break;

                        case (EmailAddressType_enum.home):
                            email.EmailType = IOSEmailType.Home;
                            break;

                        case EmailAddressType_enum.other:
                            email.EmailType = IOSEmailType.Other;
                            break;

                        default:
                            email.EmailType = IOSEmailType.Custom;
                            email.Label = em.CustomType;
                            break;
                    }
                    person.Emails.Add(email);
                }

            }
        }

        /// <summary>
        /// Creates one IOSPhone per card number and maps each listed number type one to one.
        /// </summary>
        private void BuildPhoneFormVcard(IOSContactPerson person
            , vCardEx cardTool)
        {
            if (cardTool.PhoneNumbers.Count > 0)
            {
                IOSPhone phone;
                foreach (var ph in cardTool.PhoneNumbers)
                {
                    phone = new IOSPhone();
                    phone.Number = ph.Number;


                    switch (ph.NumberType)
                    {

                        case PhoneNumberType_enum.Main:
                            phone.PhoneType = IOSPhoneType.Main;
                            break;
                        case PhoneNumberType_enum.Work:
                            phone.PhoneType = IOSPhoneType.Work;
                            break;
                        case PhoneNumberType_enum.Home:
                            phone.PhoneType = IOSPhoneType.Home;
                            break;
                        case PhoneNumberType_enum.HomeFax:
                            phone.PhoneType = IOSPhoneType.HomeFAX;
                            break;
                        case PhoneNumberType_enum.WorkFax:
                            phone.PhoneType = IOSPhoneType.WorkFAX;
                            break;
                        case PhoneNumberType_enum.Mobile:
                            phone.PhoneType = IOSPhoneType.Mobile;
                            break;
                        case PhoneNumberType_enum.Pager:
                            phone.PhoneType = IOSPhoneType.Pager;
                            break;
                        case PhoneNumberType_enum.iPhone:
                            phone.PhoneType = IOSPhoneType.iPhone;
                            break;
                        case PhoneNumberType_enum.Other:
                            phone.PhoneType = IOSPhoneType.Other;
                            break;
                        // An unlisted type becomes Custom only when the card carries a custom type
                        // name; without one it becomes Other, so no phone here ends up Custom with
                        // an empty label.
                        default:
                            if (!string.IsNullOrEmpty(ph.CustomType))
                            {
                                phone.PhoneType = IOSPhoneType.Custom;
                                phone.Label = ph.CustomType;
                            }
                            else
                            {
                                phone.PhoneType = IOSPhoneType.Other;
                            }
                            break;
                    }

                    person.Phones.Add(phone);
                }
            }
        }

        /// <summary>
        /// Creates one IOSWebsite per card URL; home, homepage, work and other map directly, and
        /// any other type becomes Custom, labelled with the card's CustomType.
        /// </summary>
        private void BuildWebsiteFormVcard(IOSContactPerson person
            , vCardEx cardTool)
        {
            if (cardTool.Urls.Count > 0)
            {
                IOSWebsite website;
                foreach (var web in cardTool.Urls)
                {
                    website = new IOSWebsite();
                    website.Value = web.Data;

                    switch (web.AddressType)
                    {
                        case UrlType_enum.home:
                            website.WebKind = IOSWebKind.Home;
                            break;
                        case UrlType_enum.homepage:
                            website.WebKind = IOSWebKind.HomePage;
                            break;
                        case UrlType_enum.work:
                            website.WebKind = IOSWebKind.Work;
                            break;
                        case UrlType_enum.other:
                            website.WebKind = IOSWebKind.Other;
                            break;
                        default:
                            website.WebKind = IOSWebKind.Custom;
                            website.Label = web.CustomType;
                            break;
                    }
                    person.Websites.Add(website);
                }
            }
        }

        /// <summary>
        /// Creates one IOSPostalAddress per card address, putting locality, region and postal code
        /// into City, Province and Postcode.
        /// </summary>
        private void BuildPosAddressFormVcard(IOSContactPerson person
            , vCardEx cardTool)
        {
            if (cardTool.Addresses.Count > 0)
            {
                IOSPostalAddress address;
                foreach (var add in cardTool.Addresses)
                {
                    address = new IOSPostalAddress();

                    switch (add.AddressType)
                    {
                        case DeliveryAddressType_enum.work:
                            address.AddressType = PostalAddressType.Work;
                            break;
                        case DeliveryAddressType_enum.home:
                            address.AddressType = PostalAddressType.Home;
                            break;
                        // The dom type is mapped to Work, the same as work.
                        case DeliveryAddressType_enum.dom:
                            address.AddressType = PostalAddressType.Work;
                            break;
                        case DeliveryAddressType_enum.other:
                            address.AddressType = PostalAddressType.Other;
                            break;
                        default:
                            address.AddressType = PostalAddressType.Custom;
                            address.Label = add.CustomType;
                            break;
                    }
                    address.City = add.Locality;
                    address.Country = add.Country;
                    address.Province = add.Region;
                    address.Street = add.Street;
                    address.Postcode = add.PostalCode;
                    
                    // The fields are compared with ==, so only exactly empty strings count, and a
                    // null field stops the fallback. When all five are empty, City takes the post
                    // office address; a card with only a PO box line ends up with that line as
                    // City.
                    if(address.City == string.Empty
                        && address.Country == string.Empty
                        && address.Province == string.Empty
                        && address.Street == string.Empty
                        && address.Postcode == string.Empty )
                    {
                        address.City = add.PostOfficeAddress;
                    }
                    person.PostalAddresses.Add(address);
                }

            }
        }

        /// <summary>
        /// Creates one IOSIM per card IM address; there is no Count check, and an empty list simply
        /// adds nothing.
        /// </summary>
        private void BuildIMFormVcard(IOSContactPerson person
            , vCardEx cardTool)
        {

            IOSIM im;
            foreach (var imAddress in cardTool.IMAddresses)
            {

                im = new IOSIM();
                switch (imAddress.Type)
                {
                    case IMType_enum.work:
                        im.IMType = IOSIMType.Work;
                        break;
                    // pager is mapped to Other, the same as other.
                    case IMType_enum.pager:
                        im.IMType = IOSIMType.Other;
                        break;
                    case IMType_enum.home:
                        im.IMType = IOSIMType.Home;
                        break;
                    case IMType_enum.other:
                        im.IMType = IOSIMType.Other;
                        break;
                    // Unlisted types become Custom with CustomName as Label, not CustomType as in
                    // the other builders.
                    default:
                        im.IMType = IOSIMType.Custom;
                        im.Label = imAddress.CustomName;
                        break;
                }

                // The service is found by a case-sensitive substring search of the label. The
                // checks run in order without else, so a later match overwrites an earlier one:
                // "Jabber (AIM)" ends as Jabber. "ICQ" and "QQ" both map to ICQ, and a label
                // matching none leaves IMServiceKind at its default.
                if (imAddress.Label.IndexOf("AIM") >= 0)
                {
                    im.IMServiceKind = IOSIMServiceKind.AIM;
                }

                if (imAddress.Label.IndexOf("Yahoo") >= 0)
                {
                    im.IMServiceKind = IOSIMServiceKind.Yahoo;
                }
                if (imAddress.Label.IndexOf("ICQ") >= 0 || imAddress.Label.IndexOf("QQ") >= 0)
                {
                    im.IMServiceKind = IOSIMServiceKind.ICQ;
                }
                if (imAddress.Label.IndexOf("Jabber") >= 0)
                {
                    im.IMServiceKind = IOSIMServiceKind.Jabber;
                }

                im.Value = imAddress.Address;
                person.IMs.Add(im);

            }
        }

        /// <summary>
        /// Creates one IOSDateEvent per card date; anniversary maps to Anniversary, birthday maps
        /// to Other, and any other type becomes Custom, labelled with CustomType.
        /// </summary>
        private void BuilDateEventFormVcard(IOSContactPerson person, vCardEx cardTool)
        {
            if (cardTool.Dates.Count > 0)
            {
                IOSDateEvent dateEvent;
                foreach (var date in cardTool.Dates)
                {
                    dateEvent = new IOSDateEvent();
                    dateEvent.Value = date.DateValue;
                    switch (date.DateType)
                    {
                        case DateType_enum.anniversary:
                            dateEvent.Kind = IOSDateKind.Anniversary;
                            break;
                        case DateType_enum.birthday:
                            dateEvent.Kind = IOSDateKind.Other;
                            break;
                        default:
                            dateEvent.Kind = IOSDateKind.Custom;
                            dateEvent.Label = date.CustomType;
                            break;
                    }
                    person.DateEvents.Add(dateEvent);
                }
            }
        }

        /// <summary>
        /// Creates one IOSRelated per related person and adds it through person.Relateds, whose
        /// getter creates the collection with person as owner on first use.
        /// </summary>
        private void BuilContactRelatedFormVcard(IOSContactPerson person, vCardEx cardTool)
        {
            // Guards against a null ContactRelateds list rather than an empty one.
            if (cardTool.ContactRelateds != null)
            {
                IOSRelated related;
                foreach (var relatedPerson in cardTool.ContactRelateds)
                {
                    related = new IOSRelated();
                    // The related person's name becomes the entry's Value.
                    related.Value = relatedPerson.RelatedName;

                    switch (relatedPerson.Kind)
                    {

                        case RelatedKind.Assistant:
                            related.RelatedKind = IOSRelatedKind.Assistant;
                            break;
                        case RelatedKind.Brother:
                            related.RelatedKind = IOSRelatedKind.Brother;
                            break;
                        case RelatedKind.Child:
                            related.RelatedKind = IOSRelatedKind.Child;
                            break;
                        case RelatedKind.Father:
                            related.RelatedKind = IOSRelatedKind.Father;
                            break;
                        case RelatedKind.Friend:
                            related.RelatedKind = IOSRelatedKind.Friend;
                            break;
                        case RelatedKind.Manager:
                            related.RelatedKind = IOSRelatedKind.Manager;
                            break;
                        case RelatedKind.Mother:
                            related.RelatedKind = IOSRelatedKind.Mother;
                            break;
                        case RelatedKind.Parent:
                            related.RelatedKind = IOSRelatedKind.Parent;
                            break;
                        case RelatedKind.Partner:
                            related.RelatedKind = IOSRelatedKind.Partner;
                            break;
                        case RelatedKind.Sister:
                            related.RelatedKind = IOSRelatedKind.Sister;
                            break;
                        case RelatedKind.Spouse:
                            related.RelatedKind = IOSRelatedKind.Spouse;
                            break;
                        case RelatedKind.Other:
                            related.RelatedKind = IOSRelatedKind.Other;
                            break;
                        // Only Custom copies the related person's Label.
                        case RelatedKind.Custom:
                            related.RelatedKind = IOSRelatedKind.Custom;
                            related.Label = relatedPerson.Label;
                            break;
                        // A kind outside the listed ones leaves RelatedKind at its default, and
                        // the entry is still added.
                        default:
                            break;
                    }
                    person.Relateds.Add(related);
                }
            }
        }


        #endregion
    }
}
