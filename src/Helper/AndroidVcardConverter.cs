/*
 * Turns one parsed vCardEx card into an AndroidContact. BuildContactFromvCard settles the ID and
 * the name first, then calls one private helper per vCard part. Each helper either adds entries to
 * the contact's lists or appends lines to its single note text. The note helpers run in a set
 * order: card notes, nicknames, websites, dates, then the birthday, and that is the order of lines
 * in the final note. Phone, email, address, IM and organization types are mapped from vCard flags
 * or label strings onto Android type enums.
 */
using System;
using System.Drawing;
using PriviZo.PDI.rfc2426;
using BackupInfoParse.Helper;

namespace BackupInfoParse.Helper
{
    /// <summary>
    /// 用于将vCard格式的联系人转换为安卓平台的联系人对象
    /// </summary>
    public class AndroidVcardConverter : VcardConverter
    {

        /// <summary>
        /// 从vCard格式的联系人数据转换为联系人数据
        /// </summary>
        /// <param name="cardTool"></param>
        /// <returns></returns>
        public override IContactPerson BuildContactFromvCard(vCardEx cardTool)
        {
            // isVersion30 is always true and isVersion20 always false here. The phone helper gets
            // isVersion20, so its "!isVersion20" cases give a type and label; the other helpers
            // get isVersion30 as their isVersion20 parameter, and the birthday branch below
            // always runs.
            bool isVersion30 = true;
            bool isVersion20 = false;
            // The constructor gives the contact AndroidName, AndroidContactPhoto and
            // AndroidContactNote objects. Within this method, the Name, Photo and Note getters
            // therefore return those objects.
            AndroidContact contact = new AndroidContact();
            // Photo data starts cleared and is filled only at the end, when the card carries a
            // picture.
            contact.Photo.Data = null;
            try
            {
                // int.Parse throws for a null, non-numeric or out-of-range UID, and the bare catch
                // takes all of these to the RandomHelper.Next fallback. For example, UID "42"
                // gives ID 42, while "abc" takes the fallback.
                contact.ID = int.Parse(cardTool.UID);//赋予一个联系人ID
            }
            catch
            {
                contact.ID = RandomHelper.Next();
            }
            // DisplayName starts as the card's formatted name. The steps below fill or adjust the
            // name parts around it.
            contact.Name.DisplayName = cardTool.FormattedName;
            if (cardTool.Name != null)
            {
                // Concatenating null parts yields an empty string, and no space is inserted. First
                // name "Ann" with middle name "Marie" gives GivenName "AnnMarie", while "Ann" with
                // no middle name gives "Ann". GivenName lands in the base LastName.
                contact.Name.GivenName = cardTool.Name.FirstName + cardTool.Name.MiddleName;
                contact.Name.FamilyName = cardTool.Name.LastName;
            }
            // When the card gives no personal name parts, such as a company card, the organization
            // text becomes the given name, so the contact still has a name part.
            if (string.IsNullOrEmpty(contact.Name.GivenName) && string.IsNullOrEmpty(contact.Name.FamilyName))
            {
                contact.Name.GivenName = cardTool.Organization;
            }
            if (string.IsNullOrEmpty(contact.Name.DisplayName))
            {
                // The family part comes first: FamilyName "Zhang" and GivenName "San" give
                // "ZhangSan".
                string name = contact.Name.FamilyName + contact.Name.GivenName;
                if (!string.IsNullOrEmpty(name))
                {
                    contact.Name.DisplayName = name;
                }
                if (string.IsNullOrEmpty(contact.Name.DisplayName))
                {
                    //添加到联系人中的displayname不能为空，否则添加联系人时会报错
                    contact.Name.DisplayName = contact.Name.FamilyName = "未命名";
                }
            }//处理微软联系人中name只有lastname(姓)，而displayname为“姓名”的情形
            else if (contact.Name.DisplayName != (contact.Name.FamilyName + contact.Name.GivenName) && contact.Name.DisplayName.StartsWith(contact.Name.FamilyName))
            {
                // Worked example: FamilyName "张", GivenName empty, DisplayName "张三". The display
                // name differs from "张" and starts with it, so the rest, "三", trimmed at its
                // start, becomes the given name.
                contact.Name.GivenName = contact.Name.DisplayName.Substring(contact.Name.FamilyName.Length, contact.Name.DisplayName.Length - contact.Name.FamilyName.Length).TrimStart();
            }
            // The value is copied as the card gives it. No check replaces a missing value with the
            // empty default.
            contact.CustomRingtone = cardTool.CustomRingtone;
            // The category text becomes name-only group entries in TempGroups. See
            // BuildGroupFromVCard for how the comma list is split.
            BuildGroupFromVCard(contact, cardTool.Category);
            // Organization and department together form one Work entry, which is added before any
            // entries from the card's Organizations list. Either value alone is enough; the other
            // is then stored as the card returned it.
            if (!string.IsNullOrEmpty(cardTool.Organization) || !string.IsNullOrEmpty(cardTool.Department))
            {
                AndroidOrganization org = new AndroidOrganization();
                org.Type = AndroidOrganizationTypes.Work;
                org.Company = cardTool.Organization;
                org.Position = cardTool.Department;
                contact.Organizations.Add(org);
            }
            // Order matters for the note text. Notes, nicknames, websites and dates each append
            // lines to Note.Note, so moving these calls reorders the note's lines. The helpers
            // that fill lists do not depend on each other.
            BuildNotesForContact(contact, cardTool, isVersion30);
            BuildPhoneForContact(contact, cardTool, isVersion20);
            BuildEmailForContact(contact, cardTool, isVersion30);
            BuildIMForContact(contact, cardTool);
            BuildAddressForContact(contact, cardTool);
            BuildOrgForContact(contact, cardTool);
            BuildNickNamesForContact(contact, cardTool, isVersion30);
            BuildWebsitesForContact(contact, cardTool, isVersion30);
            BuildDatesForContact(contact, cardTool);

            // Both ends are excluded, so an unset DateTime.MinValue is skipped. Birthday then
            // keeps the construction-time value that ContactPerson gives it.
            if (cardTool.BirthDate > DateTime.MinValue && cardTool.BirthDate < DateTime.MaxValue)
            {
                contact.Birthday = cardTool.BirthDate;
                if (!isVersion20)
                {
                    if (!string.IsNullOrEmpty(contact.Note.Note))
                    {
                        contact.Note.Note += "\r\n";
                    }
                    // The birthday is also written into the note as a "生日：" line in yyyy-MM-dd
                    // form, after all other note lines.
                    contact.Note.Note += "生日：" + contact.Birthday.ToString("yyyy-MM-dd");
                }
            }
            if (cardTool.Photo != null)
            {
                // Image.Clone returns a separate copy, so disposing the card's picture later does
                // not touch the contact's photo.
                contact.Photo.Data = (Image)(cardTool.Photo.Clone());
            }
            contact.Starred = cardTool.Starred;
            return contact;
        }

        /// <summary>
        /// Splits the category text on commas and adds one AndroidContactGroup per entry that is
        /// not blank. Entries are tested trimmed but stored untrimmed: "Friends, Work" yields
        /// "Friends" and " Work" with its leading space. Null or empty text adds nothing, and
        /// repeated names are added again.
        /// </summary>
        private void BuildGroupFromVCard(AndroidContact contact, string vCardGroup)
        {
            if (!string.IsNullOrEmpty(vCardGroup))
            {
                string[] split = vCardGroup.Split(',');
                foreach (string groupname in split)
                {
                    if (!string.IsNullOrEmpty(groupname.Trim()))
                    {
                        AndroidContactGroup group = new AndroidContactGroup();
                        group.Name = groupname;
                        contact.TempGroups.Add(group);
                    }
                }
            }
        }

        /// <summary>
        /// Appends each card note's Data to the note text, one line per note. CRLF goes before a
        /// line only when the note already has text. A null or empty Notes collection leaves the
        /// note unchanged.
        /// </summary>
        private void BuildNotesForContact(AndroidContact contact, vCardEx cardTool, bool isVersion20)
        {
            if (contact != null && cardTool.Notes != null)
            {
                if (cardTool.Notes.Count > 0)
                {
                    foreach (Note note in cardTool.Notes)
                    {
                        if (!string.IsNullOrEmpty(contact.Note.Note))
                        {
                            contact.Note.Note += "\r\n";
                        }
                        contact.Note.Note += note.Data;
                    }
                }
            }
        }

        /// <summary>
        /// Adds one note line per card date. An anniversary is labelled "纪念日", any other date uses
        /// its CustomType, and the label is joined to the yyyy-MM-dd value with no separator.
        /// </summary>
        private void BuildDatesForContact(AndroidContact contact, vCardEx cardTool)
        {
            if (cardTool.Dates != null && cardTool.Dates.Count > 0)
            {
                foreach (Date date in cardTool.Dates)
                {
                    // When a non-anniversary date has a null CustomType, its line holds only the
                    // formatted date.
                    string label = date.DateType == DateType_enum.Anniversary ? "纪念日" : date.CustomType;
                    if (!string.IsNullOrEmpty(contact.Note.Note))
                    {
                        contact.Note.Note += "\r\n";
                    }
                    contact.Note.Note += label + date.DateValue.ToString("yyyy-MM-dd");
                }
            }
        }

        /// <summary>
        /// Each nickname becomes its own note line with the prefix "昵称：". None is stored in the
        /// contact's NickName property.
        /// </summary>
        private void BuildNickNamesForContact(AndroidContact contact, vCardEx cardTool, bool isVersion20)
        {
            if (contact != null)
            {
                if (cardTool.NickNames != null && cardTool.NickNames.Count > 0)
                {
                    foreach (PriviZo.PDI.rfc2426.NickName nickName in cardTool.NickNames)
                    {
                        if (!string.IsNullOrEmpty(contact.Note.Note))
                        {
                            contact.Note.Note += "\r\n";
                        }
                        contact.Note.Note += "昵称：" + nickName.Data;
                    }
                }
            }
        }

        /// <summary>
        /// Each URL becomes a note line with the prefix "网页：". This converter does not add to the
        /// contact's Websites list.
        /// </summary>
        private void BuildWebsitesForContact(AndroidContact contact, vCardEx cardTool, bool isVersion20)
        {
            if (contact != null)
            {
                if (cardTool.Urls != null && cardTool.Urls.Count > 0)
                {
                    foreach (Url website in cardTool.Urls)
                    {
                        if (!string.IsNullOrEmpty(contact.Note.Note))
                        {
                            contact.Note.Note += "\r\n";
                        }
                        contact.Note.Note += "网页：" + website.Data;
                    }
                }
            }
        }

        /// <summary>
        /// Builds one AndroidPostalAddress per card address that has at least one of region,
        /// locality, street or postal code. An address with only a country or a post-office text is
        /// skipped.
        /// </summary>
        private void BuildAddressForContact(AndroidContact contact, vCardEx cardTool)
        {
            if (contact != null)
            {
                if (cardTool.Addresses != null && cardTool.Addresses.Count > 0)
                {
                    foreach (DeliveryAddress address in cardTool.Addresses)
                    {
                        if (string.IsNullOrEmpty(address.Region) && string.IsNullOrEmpty(address.Locality) && string.IsNullOrEmpty(address.Street) && string.IsNullOrEmpty(address.PostalCode))
                        {
                            continue;
                        }
                        AndroidPostalAddress pa = new AndroidPostalAddress();
                        // The address is added to the list before its fields are set. The list
                        // holds the same object, so the assignments below still show through it.
                        contact.PostalAddresses.Add(pa);
                        // Flags are tested in a fixed precedence: Home over Work, and Work over
                        // Custom. An address with none of these becomes Other. For example,
                        // Home|Work maps to Home.
                        if ((address.AddressType & DeliveryAddressType_enum.Home) == DeliveryAddressType_enum.Home)
                        {
                            pa.Type = AndroidPostalAddressTypes.Home;
                        }
                        else if ((address.AddressType & DeliveryAddressType_enum.Work) == DeliveryAddressType_enum.Work)
                        {
                            pa.Type = AndroidPostalAddressTypes.Work;
                        }
                        else if ((address.AddressType & DeliveryAddressType_enum.Custom) == DeliveryAddressType_enum.Custom)
                        {
                            // Custom type names are matched exactly and case-sensitively. "HOME",
                            // "WORK" and "OTHER" map to the built-in types, while anything else,
                            // such as "home", is kept as a Custom label.
                            switch (address.CustomType)
                            {
                                case "HOME":
                                    pa.Type = AndroidPostalAddressTypes.Home;
                                    break;
                                case "WORK":
                                    pa.Type = AndroidPostalAddressTypes.Work;
                                    break;
                                case "OTHER":
                                    pa.Type = AndroidPostalAddressTypes.Other;
                                    break;
                                default:
                                    pa.Type = AndroidPostalAddressTypes.Custom;
                                    pa.Label = address.CustomType;
                                    break;
                            }
                        }
                        else
                        {
                            pa.Type = AndroidPostalAddressTypes.Other;
                        }
                        //国家,地区,城市,街,邮政编码
                        pa.DisplayAddress = address.Country + address.Region + address.Locality + address.Street + address.PostalCode;
                        // DisplayAddress above joins country, region, locality, street and
                        // postcode with no separators, so Country appears only there. The
                        // post-office text is used only when that join is empty.
                        if (string.IsNullOrEmpty(pa.DisplayAddress))
                        {
                            pa.DisplayAddress = address.PostOfficeAddress;
                        }
                        // In the structured fields, locality goes to City and region goes to
                        // Province.
                        pa.Street = address.Street;
                        pa.City = address.Locality;
                        pa.Province = address.Region;
                        pa.Postcode = address.PostalCode;
                    }
                }
            }
        }

        /// <summary>
        /// Adds one AndroidPhone per card number and maps the vCard number type to an Android phone
        /// type. Some types map straight to a built-in type. Others become CustomTel with a fixed
        /// English label, and the remaining CustomTel cases take their label from the card's
        /// CustomType after the switch.
        /// </summary>
        private void BuildPhoneForContact(AndroidContact contact, vCardEx cardTool, bool isVersion20)
        {
            string label = string.Empty;
            if (contact != null)
            {
                if (cardTool.PhoneNumbers != null && cardTool.PhoneNumbers.Count > 0)
                {
                    foreach (PriviZo.PDI.rfc2426.PhoneNumber phoneNumber in cardTool.PhoneNumbers)
                    {
                        // The label is reset for each number, so a label set for one phone does
                        // not carry over to the next.
                        label = string.Empty;
                        AndroidPhone phone = new AndroidPhone();
                        // The phone is added before it is filled, so a card number with an empty
                        // Number still produces an entry, with Number left unset.
                        contact.Phones.Add(phone);

                        if (!string.IsNullOrEmpty(phoneNumber.Number))
                        {
                            phone.Number = phoneNumber.Number;
                        }
                        switch (phoneNumber.NumberType)
                        {
                            // With isVersion20 false, as the caller passes it, each guarded case
                            // below sets CustomTel together with the label shown.
                            case PhoneNumberType_enum.Assistant:
                                // These guarded cases give a custom type and label only for a
                                // card that is not version 2.0.
                                if (!isVersion20)
                                {
                                    phone.Type = AndroidPhoneTypes.CustomTel;
                                    label = "Assistant";
                                }
                                break;
                            case PhoneNumberType_enum.BBS:
                                phone.Type = AndroidPhoneTypes.CustomTel;
                                label = "BBS";
                                break;
                            case PhoneNumberType_enum.Callback:
                                if (!isVersion20)
                                {
                                    phone.Type = AndroidPhoneTypes.CustomTel;
                                    label = "Call Back";
                                }
                                break;
                            case PhoneNumberType_enum.Car:
                                if (!isVersion20)
                                {
                                    phone.Type = AndroidPhoneTypes.CustomTel;
                                    label = "Car";
                                }
                                break;
                            case PhoneNumberType_enum.Cell:
                                phone.Type = AndroidPhoneTypes.MobileTel;
                                break;
                            case PhoneNumberType_enum.Company:
                                if (!isVersion20)
                                {
                                    phone.Type = AndroidPhoneTypes.CustomTel;
                                    label = "Company";
                                }
                                break;
                            // Custom, Pager and TextNumer set CustomTel without a label, so their
                            // label comes from CustomType in the step after the switch.
                            case PhoneNumberType_enum.Custom:
                                phone.Type = AndroidPhoneTypes.CustomTel;
                                break;
                            case PhoneNumberType_enum.HomeFax:
                                phone.Type = AndroidPhoneTypes.HomeFax;
                                break;
                            case PhoneNumberType_enum.WorkFax:
                                phone.Type = AndroidPhoneTypes.WorkFax;
                                break;
                            case PhoneNumberType_enum.HomeVoice:
                                phone.Type = AndroidPhoneTypes.HomeTel;
                                break;
                            case PhoneNumberType_enum.ISDN:
                                if (!isVersion20)
                                {
                                    phone.Type = AndroidPhoneTypes.CustomTel;
                                    label = "ISDN";
                                }
                                break;
                            case PhoneNumberType_enum.MMS:
                                if (!isVersion20)
                                {
                                    phone.Type = AndroidPhoneTypes.CustomTel;
                                    label = "MMS";
                                }
                                break;
                            case PhoneNumberType_enum.Preferred:
                                if (!isVersion20)
                                {
                                    phone.Type = AndroidPhoneTypes.CustomTel;
                                    label = "Main";
                                }
                                break;
                            case PhoneNumberType_enum.Modem:
                                if (!isVersion20)
                                {
                                    phone.Type = AndroidPhoneTypes.CustomTel;
                                    label = "Modem";
                                }
                                break;
                            case PhoneNumberType_enum.Message:
                                if (!isVersion20)
                                {
                                    phone.Type = AndroidPhoneTypes.CustomTel;
                                    label = "Msg";
                                }
                                break;
                            // None and plain Voice both become OtherTel, as does any value that is
                            // not listed.
                            case PhoneNumberType_enum.None:
                                phone.Type = AndroidPhoneTypes.OtherTel;
                                break;
                            case PhoneNumberType_enum.OtherFax:
                                if (!isVersion20)
                                {
                                    phone.Type = AndroidPhoneTypes.CustomTel;
                                    label = "Other Fax";
                                }
                                break;
                            case PhoneNumberType_enum.Pager:
                                phone.Type = AndroidPhoneTypes.CustomTel;
                                break;
                            case PhoneNumberType_enum.Paging:
                                phone.Type = AndroidPhoneTypes.Pager;
                                break;
                            case PhoneNumberType_enum.Personal:
                                phone.Type = AndroidPhoneTypes.HomeTel;
                                break;
                            case PhoneNumberType_enum.Radio:
                                if (!isVersion20)
                                {
                                    phone.Type = AndroidPhoneTypes.CustomTel;
                                    label = "Radio";
                                }
                                break;
                            case PhoneNumberType_enum.Telex:
                                if (!isVersion20)
                                {
                                    phone.Type = AndroidPhoneTypes.CustomTel;
                                    label = "Telex";
                                }
                                break;
                            case PhoneNumberType_enum.TTY:
                                if (!isVersion20)
                                {
                                    phone.Type = AndroidPhoneTypes.CustomTel;
                                    label = "TTY/TDD";
                                }
                                break;
                            case PhoneNumberType_enum.TextNumer:
                                phone.Type = AndroidPhoneTypes.CustomTel;
                                break;
                            case PhoneNumberType_enum.Voice:
                                phone.Type = AndroidPhoneTypes.OtherTel;
                                break;
                            case PhoneNumberType_enum.WorkVoice:
                                phone.Type = AndroidPhoneTypes.WorkTel;
                                break;
                            case PhoneNumberType_enum.WorkMobile:
                                if (!isVersion20)
                                {
                                    phone.Type = AndroidPhoneTypes.CustomTel;
                                    label = "Work Mobile";
                                }
                                break;
                            case PhoneNumberType_enum.WorkPager:
                                if (!isVersion20)
                                {
                                    phone.Type = AndroidPhoneTypes.CustomTel;
                                    label = "Work Pager";
                                }
                                break;
                            default:
                                phone.Type = AndroidPhoneTypes.OtherTel;
                                break;
                        }
                        // A label picked in the switch wins. Otherwise a CustomType of exactly
                        // "OTHER" turns the phone back into OtherTel, and any other CustomType,
                        // including null, becomes the label. For example, Custom with CustomType
                        // "Backup" gives CustomTel labelled "Backup".
                        if (phone.Type == AndroidPhoneTypes.CustomTel)
                        {
                            if (label != string.Empty)
                            {
                                phone.Label = label;
                            }
                            else
                            {
                                if ("OTHER" == phoneNumber.CustomType)
                                {
                                    phone.Type = AndroidPhoneTypes.OtherTel;
                                }
                                else
                                {
                                    phone.Label = phoneNumber.CustomType;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds one AndroidIM per card IM address, copying the address only when it is non-empty.
        /// The type starts as AIM and changes only on an exact, case-sensitive label match, so a
        /// missing label or one such as "aim" stays AIM.
        /// </summary>
        private void BuildIMForContact(AndroidContact contact, vCardEx cardTool)
        {
            if (contact != null)
            {
                // No Count check is needed, since an empty collection simply runs no iterations.
                if (cardTool.IMAddresses != null)
                {
                    foreach (IMAddress iaAdd in cardTool.IMAddresses)
                    {
                        AndroidIM im = new AndroidIM();
                        contact.IMs.Add(im);
                        if (!string.IsNullOrEmpty(iaAdd.Address))
                        {
                            im.ImAddress = iaAdd.Address;
                        }
                        im.Type = AndroidIMType.AIM;
                        if (iaAdd.Label == "AIM")
                        {
                            im.Type = AndroidIMType.AIM;
                        }
                        else if (iaAdd.Label == "Fetion")
                        {
                            im.Type = AndroidIMType.Fetion;
                        }
                        else if (iaAdd.Label == "GoogleTalk")
                        {
                            im.Type = AndroidIMType.GooleTalk;
                        }
                        else if (iaAdd.Label == "ICQ")
                        {
                            im.Type = AndroidIMType.ICQ;
                        }
                        else if (iaAdd.Label == "Jabber")
                        {
                            im.Type = AndroidIMType.Jabber;
                        }
                        else if (iaAdd.Label == "MSN")
                        {
                            im.Type = AndroidIMType.MSN;
                        }
                        else if (iaAdd.Label == "QQ")
                        {
                            im.Type = AndroidIMType.QQ;
                        }
                        else if (iaAdd.Label == "Skype")
                        {
                            im.Type = AndroidIMType.Skype;
                        }
                        else if (iaAdd.Label == "WindowsLive")
                        {
                            im.Type = AndroidIMType.WindowsLive;
                        }
                        else if (iaAdd.Label == "Yahoo")
                        {
                            im.Type = AndroidIMType.Yahoo;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds one AndroidOrganization per card organization, storing Title as Company and
        /// Location as Position. The labels "Work" and "Other" map to those types. "Home" and every
        /// other label, including null, become Custom with the label text kept.
        /// </summary>
        private void BuildOrgForContact(AndroidContact contact, vCardEx cardTool)
        {
            if (contact != null)
            {
                if (cardTool.Organizations != null)
                {
                    foreach (OrganizationEx org in cardTool.Organizations)
                    {
                        AndroidOrganization andOrg = new AndroidOrganization();
                        contact.Organizations.Add(andOrg);
                        andOrg.Company = org.Title;
                        andOrg.Position = org.Location;
                        // This Work default is always replaced, because the branches below form an
                        // if-else chain that ends in an else.
                        andOrg.Type = AndroidOrganizationTypes.Work;
                        if (org.Label == "Home")
                        {
                            andOrg.Type = AndroidOrganizationTypes.Custom;
                            andOrg.Label = org.Label;
                        }
                        else if (org.Label == "Work")
                        {
                            andOrg.Type = AndroidOrganizationTypes.Work;
                        }
                        else if (org.Label == "Other")
                        {
                            andOrg.Type = AndroidOrganizationTypes.Other;
                        }
                        else
                        {
                            andOrg.Type = AndroidOrganizationTypes.Custom;
                            andOrg.Label = org.Label;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds one AndroidEmail per card address, each starting as Home. The Custom flag is
        /// checked first, and its CustomType decides the type. Otherwise the checks run in this
        /// order: Work, then no flags at all, then Internet, then PreferredInternet. A flag set
        /// that matches none of them stays Home.
        /// </summary>
        private void BuildEmailForContact(AndroidContact contact, vCardEx cardTool, bool isVersion20)
        {
            if (contact != null)
            {
                if (cardTool.EmailAddresses != null && cardTool.EmailAddresses.Count > 0)
                {
                    foreach (EmailAddress emailAdd in cardTool.EmailAddresses)
                    {
                        AndroidEmail email = new AndroidEmail();
                        email.Type = AndroidEmailTypes.Home;
                        // The email is added before it is filled, so a card entry with no address
                        // leaves Value at its empty default.
                        contact.Emails.Add(email);
                        if (!string.IsNullOrEmpty(emailAdd.Email))
                        {
                            email.Value = emailAdd.Email;
                        }
                        //暂对AndroidEmailTypes.Mobile类型邮箱做另方式处理
                        if ((emailAdd.EmailType & EmailAddressType_enum.Custom) == EmailAddressType_enum.Custom)
                        {
                            switch (emailAdd.CustomType)
                            {
                                case "HOME":
                                    email.Type = AndroidEmailTypes.Home;
                                    break;
                                case "WORK":
                                    email.Type = AndroidEmailTypes.Work;
                                    break;
                                case "OTHER":
                                    email.Type = AndroidEmailTypes.Other;
                                    break;
                                case "MOBILE":
                                    // The caller passes isVersion30, which is true, so a "MOBILE"
                                    // custom type becomes the Mobile type rather than a Custom
                                    // label.
                                    if (isVersion20)
                                    {
                                        email.Type = AndroidEmailTypes.Mobile;
                                    }
                                    else
                                    {
                                        email.Type = AndroidEmailTypes.Custom;
                                        email.Label = emailAdd.CustomType;
                                    }
                                    break;
                                case "CUSTOM":
                                    email.Type = AndroidEmailTypes.Custom;
                                    email.Label = emailAdd.CustomType;
                                    break;
                                default:
                                    email.Type = AndroidEmailTypes.Custom;
                                    email.Label = emailAdd.CustomType;
                                    break;
                            }
                        }
                        else if ((emailAdd.EmailType & EmailAddressType_enum.Work) == EmailAddressType_enum.Work)
                        {
                            // Work is tested before Internet, so Internet|Work maps to Work, while
                            // Internet alone maps to Home.
                            email.Type = AndroidEmailTypes.Work;
                        }
                        else if ((emailAdd.EmailType) == EmailAddressType_enum.None)
                        {
                            // This is an equality test, not a flag test, so only a value with no
                            // flags at all becomes Other.
                            email.Type = AndroidEmailTypes.Other;
                        }
                        else if ((emailAdd.EmailType & EmailAddressType_enum.Internet) == EmailAddressType_enum.Internet)
                        {
                            email.Type = AndroidEmailTypes.Home;
                        }
                        else if ((emailAdd.EmailType & EmailAddressType_enum.PreferredInternet) == EmailAddressType_enum.PreferredInternet)
                        {
                            email.Type = AndroidEmailTypes.Other;
                        }
                    }
                }
            }
        }
    }
}
