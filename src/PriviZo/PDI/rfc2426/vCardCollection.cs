/*
 * Reads vCard files into vCardEx objects, optionally decrypting them with DES first. The raw bytes
 * are decoded as text, Unfold joins continued lines, ContentLine.Parse splits each line into
 * group, name, parameters and value, and Parse gathers the lines between BEGIN:VCARD and END into
 * one card. Build then maps each property onto the card, using X-ABLabel lines that share a
 * property's group as its label; Types and Unwrap reduce TYPE parameters and labels to known type
 * names or a custom name. Any failure while reading or decrypting yields an empty collection
 * instead of an exception.
 */
namespace PriviZo.PDI.rfc2426
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Globalization;
    using System.IO;
    using System.Security.Cryptography;
    using System.Text;

    /// <summary>
    /// Reads the cards of a vCard file, versions 2.1 and 3.0 (RFC 2426): folded lines,
    /// QUOTED-PRINTABLE values with their CHARSET, backslash escapes and property groups whose
    /// X-ABLabel names the type.
    /// </summary>
    public class vCardCollection : List<vCardEx>
    {
        /// <summary>
        /// The order matters: PhoneType walks this array from the start and takes the first name
        /// present, so IPHONE beats MAIN, which beats HOME, and so on.
        /// </summary>
        private static readonly string[] PhoneNames = { "IPHONE", "MAIN", "HOME", "WORK", "MSG", "TEXT", "MMS", "BBS", "MODEM", "CAR", "ISDN", "PCS", "ASSISTANT", "CALLBACK", "COMPANY", "RADIO", "TELEX", "TTY", "PAGING", "OTHER", "VOICE", "PREF", "FAX", "CELL", "PAGER" };
        /// <summary>
        /// Matches PhoneNames index by index for its first 22 names; FAX, CELL and PAGER, which lie
        /// beyond it, are handled in PhoneType before the table is searched.
        /// </summary>
        private static readonly PhoneNumberType_enum[] PhoneTypes =
        {
            PhoneNumberType_enum.iPhone, PhoneNumberType_enum.Main, PhoneNumberType_enum.Home, PhoneNumberType_enum.Work,
            PhoneNumberType_enum.Message, PhoneNumberType_enum.TextNumer, PhoneNumberType_enum.MMS, PhoneNumberType_enum.BBS,
            PhoneNumberType_enum.Modem, PhoneNumberType_enum.Car, PhoneNumberType_enum.ISDN, PhoneNumberType_enum.Personal,
            PhoneNumberType_enum.Assistant, PhoneNumberType_enum.Callback, PhoneNumberType_enum.Company, PhoneNumberType_enum.Radio,
            PhoneNumberType_enum.Telex, PhoneNumberType_enum.TTY, PhoneNumberType_enum.Paging, PhoneNumberType_enum.Other,
            PhoneNumberType_enum.Voice, PhoneNumberType_enum.Preferred,
        };
        /// <summary>
        /// Each of these lists gives the upper-case type names that Types accepts for one kind of
        /// property; any other name can become the custom type.
        /// </summary>
        private static readonly string[] EmailNames = { "INTERNET", "PREF", "WORK", "HOME", "OTHER" };
        private static readonly string[] AddressNames = { "HOME", "WORK", "OTHER", "DOM", "INTL", "POSTAL", "PARCEL", "PREF" };
        private static readonly string[] UrlNames = { "HOME", "HOMEPAGE", "WORK", "OTHER", "PREF" };
        private static readonly string[] IMNames = { "HOME", "WORK", "OTHER", "PAGER", "PREF" };
        private static readonly string[] DateNames = { "ANNIVERSARY", "BIRTHDAY", "PREF" };
        private static readonly string[] RelatedNames = { "ASSISTANT", "BROTHER", "CHILD", "FATHER", "FRIEND", "MANAGER", "MOTHER", "PARENT", "PARTNER", "SISTER", "SPOUSE", "OTHER", "PREF" };
        /// <summary>
        /// These canonical service names are what Service returns and what IsService accepts,
        /// compared exactly and with case.
        /// </summary>
        private static readonly string[] IMServices = { "AIM", "Fetion", "GoogleTalk", "ICQ", "Jabber", "MSN", "QQ", "Skype", "WindowsLive", "Yahoo" };

        /// <summary>
        /// Every card of the file; a file that holds no readable card gives an empty list.
        /// </summary>
        public static vCardCollection FromFile(string path)
        {
            try
            {
                // Errors of any kind, from file access to parsing, end in the empty collection
                // below.
                return Parse(File.ReadAllBytes(path));
            }
            catch (Exception)
            {
                return new vCardCollection();
            }
        }

        /// <summary>
        /// The cards of a file encrypted with DES under the given key and IV; an empty list when
        /// it can't be decrypted or read.
        /// </summary>
        public static vCardCollection FromFile(string path, byte[] key, byte[] iv)
        {
            try
            {
                byte[] data = File.ReadAllBytes(path);
                // DES.Create uses CBC mode with PKCS7 padding by default; TransformFinalBlock
                // decrypts the whole file in one call.
                using (SymmetricAlgorithm algorithm = DES.Create())
                using (ICryptoTransform decryptor = algorithm.CreateDecryptor(key, iv))
                {
                    return Parse(decryptor.TransformFinalBlock(data, 0, data.Length));
                }
            }
            catch (Exception)
            {
                return new vCardCollection();
            }
        }

        private static vCardCollection Parse(byte[] data)
        {
            string text;
            // Text is read as UTF-8 unless a byte order mark names another Unicode encoding.
            using (StreamReader reader = new StreamReader(new MemoryStream(data), Encoding.UTF8, true))
            {
                text = reader.ReadToEnd();
            }
            vCardCollection cards = new vCardCollection();
            List<ContentLine> card = null;
            foreach (string line in Unfold(text))
            {
                // Lines with no colon, or with the colon first, come back as null and are skipped,
                // including the empty lines Unfold keeps.
                ContentLine content = ContentLine.Parse(line);
                if (content == null)
                {
                    continue;
                }
                // Names are already upper case, and the value is trimmed and upper-cased, so
                // begin:vcard also starts a card; a BEGIN inside an open card drops the lines
                // gathered so far.
                if (content.Name == "BEGIN" && content.Value.Trim().ToUpperInvariant() == "VCARD")
                {
                    card = new List<ContentLine>();
                }
                else if (content.Name == "END" && card != null)
                {
                    cards.Add(Build(card));
                    card = null;
                }
                else if (card != null)
                {
                    card.Add(content);
                }
            }
            return cards;
        }

        /// <summary>
        /// Joins folded lines: a line starting with a space or tab continues the one before it,
        /// and a QUOTED-PRINTABLE line ending in '=' goes on in the next line.
        /// </summary>
        private static List<string> Unfold(string text)
        {
            List<string> lines = new List<string>();
            // CRLF and lone CR are normalized to LF first, so files with any of the three line
            // endings split the same way.
            foreach (string line in text.Replace("\r\n", "\n").Replace('\r', '\n').Split('\n'))
            {
                int last = lines.Count - 1;
                // The check looks at the line built so far, so a value broken over several soft
                // line breaks keeps joining; "abc=" followed by "def" becomes "abcdef".
                if (last >= 0 && lines[last].EndsWith("=") && IsQuotedPrintable(lines[last]))
                {
                    lines[last] = lines[last].Substring(0, lines[last].Length - 1) + line;
                }
                else if (last >= 0 && line.Length > 0 && (line[0] == ' ' || line[0] == '\t'))
                {
                    // Only the first space or tab of a continuation line is dropped, and the rest
                    // is appended to the previous line.
                    lines[last] += line.Substring(1);
                }
                else
                {
                    lines.Add(line);
                }
            }
            return lines;
        }

        private static bool IsQuotedPrintable(string line)
        {
            int colon = line.IndexOf(':');
            // Only the part before the first colon is searched, case-insensitively, so
            // QUOTED-PRINTABLE inside the value itself does not count.
            return colon > 0 && line.Substring(0, colon).ToUpperInvariant().Contains("QUOTED-PRINTABLE");
        }

        private static vCardEx Build(List<ContentLine> lines)
        {
            // A first pass gathers labels by group, case-insensitively, so an X-ABLabel line works
            // whether it comes before or after its property; with two labels in one group the
            // later one wins.
            Dictionary<string, string> labels = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (ContentLine line in lines)
            {
                if (line.Name == "X-ABLABEL" && line.Group != null)
                {
                    labels[line.Group] = line.Text();
                }
            }
            vCardEx card = new vCardEx();
            foreach (ContentLine line in lines)
            {
                string label = null;
                if (line.Group != null)
                {
                    labels.TryGetValue(line.Group, out label);
                }
                string custom;
                HashSet<string> types;
                string[] parts;
                switch (line.Name)
                {
                    case "UID":
                        card.UID = line.Text();
                        break;
                    case "FN":
                        card.FormattedName = line.Text();
                        break;
                    case "N":
                        // Components(5) always yields at least five parts, so the indexes below
                        // are safe even for a short value such as Doe;John.
                        parts = line.Components(5);
                        card.Name = card.Name ?? new Name();
                        card.Name.LastName = parts[0];
                        card.Name.FirstName = parts[1];
                        card.Name.MiddleName = parts[2];
                        card.Name.HonorificPerfix = parts[3];
                        card.Name.HonorificSuffix = parts[4];
                        break;
                    case "X-PHONETIC-FIRST-NAME":
                        card.Name = card.Name ?? new Name();
                        card.Name.FirstPhonetic = line.Text();
                        break;
                    case "X-PHONETIC-MIDDLE-NAME":
                        card.Name = card.Name ?? new Name();
                        card.Name.MiddlePhonetic = line.Text();
                        break;
                    case "X-PHONETIC-LAST-NAME":
                        card.Name = card.Name ?? new Name();
                        card.Name.LastPhonetic = line.Text();
                        break;
                    case "NICKNAME":
                        foreach (string nickName in line.Split(','))
                        {
                            card.NickNames.Add(new NickName { Data = line.Decode(nickName) });
                        }
                        break;
                    case "ORG":
                        // Components(0) always yields at least one part, since Split always adds
                        // the last piece.
                        parts = line.Components(0);
                        if (card.Organization == null)
                        {
                            // Only the first ORG sets Organization, with its decoded parts joined
                            // again by semicolons; each ORG is still added to Organizations.
                            card.Organization = string.Join(";", parts);
                        }
                        card.Organizations.Add(new OrganizationEx { Title = parts[0], Location = parts.Length > 1 ? parts[1] : string.Empty, Label = Unwrap(label) ?? (line.Types.Count > 0 ? line.Types[0] : null) });
                        break;
                    case "TITLE":
                        // The first TITLE wins; later ones are ignored.
                        card.Department = card.Department ?? line.Text();
                        break;
                    case "NOTE":
                        card.Notes.Add(new Note { Data = line.Text() });
                        break;
                    case "CATEGORIES":
                        // Every CATEGORIES line is appended with a comma, so two lines "a" and "b"
                        // give "a,b".
                        card.Category = card.Category == null ? line.Text() : card.Category + "," + line.Text();
                        break;
                    case "BDAY":
                        // A date that is neither yyyy-MM-dd nor yyyyMMdd leaves DateTime.MinValue
                        // here.
                        card.BirthDate = ParseDate(line.Text());
                        break;
                    case "X-ABDATE":
                    case "ANNIVERSARY":
                        types = Types(line, label, DateNames, out custom);
                        Date date = new Date { DateValue = ParseDate(line.Text()), CustomType = custom };
                        // An ANNIVERSARY property is always an anniversary; BIRTHDAY is honored
                        // only when no custom type was found, and otherwise DateType keeps its
                        // default.
                        if (line.Name == "ANNIVERSARY" || types.Contains("ANNIVERSARY"))
                        {
                            date.DateType = DateType_enum.Anniversary;
                        }
                        else if (custom == null && types.Contains("BIRTHDAY"))
                        {
                            date.DateType = DateType_enum.birthday;
                        }
                        card.Dates.Add(date);
                        break;
                    case "URL":
                        types = Types(line, label, UrlNames, out custom);
                        Url url = new Url { Data = line.Text(), CustomType = custom };
                        if (custom == null)
                        {
                            // HOMEPAGE is tested before HOME, so a URL typed with both is a
                            // homepage.
                            url.AddressType = types.Contains("HOMEPAGE") ? UrlType_enum.homepage : types.Contains("HOME") ? UrlType_enum.home
                                : types.Contains("WORK") ? UrlType_enum.work : types.Contains("OTHER") ? UrlType_enum.other : UrlType_enum.None;
                        }
                        card.Urls.Add(url);
                        break;
                    case "ADR":
                        types = Types(line, label, AddressNames, out custom);
                        parts = line.Components(7);
                        // The components are read by position: 0 post office box, 2 street, 3
                        // locality, 4 region, 5 postal code, 6 country.
                        DeliveryAddress address = new DeliveryAddress { PostOfficeAddress = parts[0], Street = parts[2], Locality = parts[3], Region = parts[4], PostalCode = parts[5], Country = parts[6], CustomType = custom };
                        // A custom type wins; otherwise HOME, WORK, OTHER and DOM are tried in
                        // that order, and INTL, POSTAL, PARCEL or PREF alone give None.
                        address.AddressType = custom != null ? DeliveryAddressType_enum.Custom : types.Contains("HOME") ? DeliveryAddressType_enum.Home
                            : types.Contains("WORK") ? DeliveryAddressType_enum.Work : types.Contains("OTHER") ? DeliveryAddressType_enum.other
                            : types.Contains("DOM") ? DeliveryAddressType_enum.dom : DeliveryAddressType_enum.None;
                        card.Addresses.Add(address);
                        break;
                    case "TEL":
                        types = Types(line, label, PhoneNames, out custom);
                        card.PhoneNumbers.Add(new PhoneNumber { Number = line.Text(), NumberType = PhoneType(types, custom), CustomType = custom });
                        break;
                    case "EMAIL":
                        types = Types(line, label, EmailNames, out custom);
                        EmailAddress email = new EmailAddress { Email = line.Text(), CustomType = custom };
                        if (custom != null)
                        {
                            email.EmailType = EmailAddressType_enum.Custom;
                        }
                        else if (types.Contains("WORK") || types.Contains("HOME") || types.Contains("OTHER"))
                        {
                            email.EmailType = types.Contains("WORK") ? EmailAddressType_enum.work : types.Contains("HOME") ? EmailAddressType_enum.home : EmailAddressType_enum.other;
                        }
                        else
                        {
                            // Without WORK, HOME or OTHER the type is built as flags, so
                            // TYPE=INTERNET,PREF gives Internet combined with PreferredInternet.
                            email.EmailType = (types.Contains("INTERNET") ? EmailAddressType_enum.Internet : EmailAddressType_enum.None)
                                | (types.Contains("PREF") ? EmailAddressType_enum.PreferredInternet : EmailAddressType_enum.None);
                        }
                        card.EmailAddresses.Add(email);
                        break;
                    case "X-ABRELATEDNAMES":
                        types = Types(line, label, RelatedNames, out custom);
                        ContactRelated related = new ContactRelated { RelatedName = line.Text(), Label = custom };
                        if (custom != null)
                        {
                            related.Kind = RelatedKind.Custom;
                        }
                        else
                        {
                            // Each name that RelatedKind parses, ignoring case, overwrites the
                            // last, so with several the one enumerated last is kept; a name it
                            // doesn't parse leaves Kind unset.
                            foreach (string kind in types)
                            {
                                RelatedKind value;
                                if (kind != "PREF" && Enum.TryParse(kind, true, out value))
                                {
                                    related.Kind = value;
                                }
                            }
                        }
                        card.ContactRelateds.Add(related);
                        break;
                    case "PHOTO":
                        card.Photo = ReadPhoto(line);
                        break;
                    case "X-RINGTONE":
                        card.CustomRingtone = line.Text();
                        break;
                    case "X-STARRED":
                        string starred = line.Text().Trim();
                        // Only "1" or "true" in any case mark the contact as starred.
                        card.Starred = starred == "1" || starred.Equals("true", StringComparison.OrdinalIgnoreCase);
                        break;
                    default:
                        // IMPP takes its service from the X-SERVICE-TYPE parameter, while a
                        // property such as X-ICQ takes it from its name; X-ABLABEL gives
                        // "ABLABEL", which is no known service, so such lines are skipped here.
                        string service = line.Name == "IMPP" ? Service(line.Service) : line.Name.StartsWith("X-") ? Service(line.Name.Substring(2)) : null;
                        if (line.Name == "IMPP" || IsService(service))
                        {
                            card.IMAddresses.Add(ReadIM(line, label, service));
                        }
                        break;
                }
            }
            return card;
        }

        private static IMAddress ReadIM(ContentLine line, string label, string service)
        {
            string custom;
            HashSet<string> types = Types(line, label, IMNames, out custom);
            string address = line.Text();
            // IMPP values are URIs such as aim:name or x-apple:name; the account is the part after
            // the scheme, and the scheme names the service when no parameter does.
            int colon = address.IndexOf(':');
            if (line.Name == "IMPP" && colon > 0)
            {
                // A service from the parameter wins over the scheme; for
                // IMPP;X-SERVICE-TYPE=Skype:skype:name the service is Skype and the address is
                // name.
                service = service ?? Service(address.Substring(0, colon));
                address = address.Substring(colon + 1);
            }
            // The label is the service only when it is a known one or came from a parameter,
            // otherwise empty; an X- property keeps its whole value as the address.
            IMAddress im = new IMAddress { Address = address, Label = IsService(service) || line.Service != null ? service : string.Empty, CustomName = custom };
            if (custom == null)
            {
                // HOME, WORK, OTHER and PAGER are tried in that order; a custom type leaves Type
                // at its default.
                im.Type = types.Contains("HOME") ? IMType_enum.home : types.Contains("WORK") ? IMType_enum.work
                    : types.Contains("OTHER") ? IMType_enum.other : types.Contains("PAGER") ? IMType_enum.pager : IMType_enum.None;
            }
            return im;
        }

        /// <summary>
        /// The service name as the converters compare it (GoogleTalk for google-talk, Skype for
        /// SKYPE-USERNAME); a name that is none of them stays as it is.
        /// </summary>
        private static string Service(string name)
        {
            if (name == null)
            {
                return null;
            }
            // Dashes, spaces and underscores are removed before the prefix test, so google-talk
            // becomes googletalk and matches GoogleTalk.
            string plain = name.Replace("-", string.Empty).Replace(" ", string.Empty).Replace("_", string.Empty);
            foreach (string service in IMServices)
            {
                // The first service in IMServices order that the name starts with wins, so any
                // name beginning with MSN maps to MSN.
                if (plain.StartsWith(service, StringComparison.OrdinalIgnoreCase))
                {
                    return service;
                }
            }
            return name;
        }

        private static bool IsService(string name)
        {
            return name != null && Array.IndexOf(IMServices, name) >= 0;
        }

        private static PhoneNumberType_enum PhoneType(HashSet<string> types, string custom)
        {
            bool work = types.Contains("WORK");
            // A custom type overrides every TYPE parameter.
            if (custom != null)
            {
                return PhoneNumberType_enum.Custom;
            }
            if (types.Contains("FAX"))
            {
                // HOME is tested before WORK, so TYPE=FAX,HOME,WORK gives HomeFax, and FAX alone
                // gives OtherFax.
                return types.Contains("HOME") ? PhoneNumberType_enum.HomeFax : work ? PhoneNumberType_enum.WorkFax : PhoneNumberType_enum.OtherFax;
            }
            if (types.Contains("CELL"))
            {
                // CELL is settled here, before the table, so TYPE=CELL,VOICE gives Cell while
                // TYPE=WORK,VOICE goes on to the table and stops at WORK.
                return work ? PhoneNumberType_enum.WorkMobile : PhoneNumberType_enum.Cell;
            }
            if (types.Contains("PAGER"))
            {
                return work ? PhoneNumberType_enum.WorkPager : PhoneNumberType_enum.Pager;
            }
            for (int i = 0; i < PhoneTypes.Length; i++)
            {
                if (types.Contains(PhoneNames[i]))
                {
                    return PhoneTypes[i];
                }
            }
            return PhoneNumberType_enum.None;
        }

        /// <summary>
        /// The known type names of a property, from its TYPE parameters and from an iPhone label
        /// such as _$!&lt;Mother&gt;!$_ (an X- prefix is dropped). A label of the user's own is the
        /// custom type; so is a type name not known here, where the property names no known one
        /// beside PREF.
        /// </summary>
        private static HashSet<string> Types(ContentLine line, string label, string[] known, out string custom)
        {
            List<string> names = new List<string>(line.Types);
            string labelName = Unwrap(label);
            custom = null;
            // The two differ only when Unwrap removed an iPhone wrapper; a plain label, or no
            // label at all since Unwrap(null) is null, becomes the custom type as it stands.
            if (labelName != null && labelName != label)
            {
                names.Add(labelName);
            }
            else
            {
                custom = label;
            }
            HashSet<string> types = new HashSet<string>();
            string unknown = null;
            foreach (string name in names)
            {
                // An X- prefix is dropped before matching, so X-MAIN counts as MAIN; the stored
                // name is upper case while the input keeps its own case.
                string plain = name.StartsWith("X-", StringComparison.OrdinalIgnoreCase) ? name.Substring(2) : name;
                if (Array.IndexOf(known, plain.ToUpperInvariant()) >= 0)
                {
                    types.Add(plain.ToUpperInvariant());
                }
                else if (unknown == null && plain.Length > 0)
                {
                    // Only the first unrecognized non-empty name is kept as a candidate custom
                    // type.
                    unknown = plain;
                }
            }
            // The candidate counts only when no known type other than PREF was found, so
            // TYPE=Mobile2 gives the custom type Mobile2 but TYPE=CELL,Mobile2 does not.
            if (custom == null && unknown != null && (types.Count == 0 || (types.Count == 1 && types.Contains("PREF"))))
            {
                custom = unknown;
            }
            return types;
        }

        /// <summary>
        /// The name inside an iPhone label (_$!&lt;Home&gt;!$_ gives Home); any other label is
        /// returned as it is.
        /// </summary>
        private static string Unwrap(string label)
        {
            // The length test requires at least one character between the markers; _$!<Home>!$_
            // has 12 characters and Substring(4, 4) yields Home, while _$!<>!$_ is returned
            // unchanged.
            if (label != null && label.StartsWith("_$!<") && label.EndsWith(">!$_") && label.Length > 8)
            {
                return label.Substring(4, label.Length - 8);
            }
            return label;
        }

        /// <summary>
        /// A date as yyyy-MM-dd or yyyyMMdd, with or without a time after 'T';
        /// DateTime.MinValue when it is neither.
        /// </summary>
        private static DateTime ParseDate(string value)
        {
            DateTime date;
            // 1990-05-17T08:00:00 is cut at T and loses its dashes, giving 19900517; a value
            // without a year, such as --0517, becomes 0517 and does not parse.
            string day = value.Trim().Split('T')[0].Replace("-", string.Empty);
            if (DateTime.TryParseExact(day, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
            {
                return date;
            }
            return DateTime.MinValue;
        }

        private static Image ReadPhoto(ContentLine line)
        {
            try
            {
                // The raw value is always treated as base64, whatever its ENCODING parameter says;
                // any decoding or image error gives null.
                byte[] data = Convert.FromBase64String(line.Value.Trim());
                // The MemoryStream is not disposed, since an Image created by FromStream keeps
                // reading from its stream.
                return Image.FromStream(new MemoryStream(data));
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// One unfolded line: [group.]NAME;params:value.
        /// </summary>
        private class ContentLine
        {
            public string Group;
            public string Name;
            public string Value;
            public string Encoding;
            public string Charset;
            public string Service;
            public List<string> Types = new List<string>();

            public static ContentLine Parse(string line)
            {
                int colon = -1;
                bool quoted = false;
                // A colon inside double quotes, such as in a quoted parameter value, does not end
                // the name part.
                for (int i = 0; i < line.Length && colon < 0; i++)
                {
                    if (line[i] == '"')
                    {
                        quoted = !quoted;
                    }
                    else if (line[i] == ':' && !quoted)
                    {
                        colon = i;
                    }
                }
                if (colon <= 0)
                {
                    return null;
                }
                ContentLine content = new ContentLine { Value = line.Substring(colon + 1) };
                string[] head = line.Substring(0, colon).Split(';');
                // The group is everything before the last dot, so item1.TEL gives group item1 and
                // name TEL.
                int dot = head[0].LastIndexOf('.');
                content.Group = dot >= 0 ? head[0].Substring(0, dot) : null;
                content.Name = head[0].Substring(dot + 1).Trim().ToUpperInvariant();
                for (int i = 1; i < head.Length; i++)
                {
                    int equals = head[i].IndexOf('=');
                    string name = (equals < 0 ? head[i] : head[i].Substring(0, equals)).Trim().ToUpperInvariant();
                    string value = equals < 0 ? null : head[i].Substring(equals + 1).Trim().Trim('"');
                    // vCard 2.1 writes encodings and types as bare parameters, as in
                    // TEL;CELL;ENCODING=QUOTED-PRINTABLE, so bare names are sorted into Encoding
                    // or Types here.
                    if (equals < 0 && (name == "QUOTED-PRINTABLE" || name == "BASE64"))
                    {
                        content.Encoding = name;
                    }
                    else if (equals < 0)
                    {
                        content.Types.Add(head[i].Trim());
                    }
                    else if (name == "TYPE")
                    {
                        // TYPE=CELL,pref adds CELL and pref as they are written; Types upper-cases
                        // them later for matching.
                        foreach (string type in value.Split(','))
                        {
                            content.Types.Add(type.Trim());
                        }
                    }
                    else if (name == "ENCODING")
                    {
                        content.Encoding = value.ToUpperInvariant();
                    }
                    else if (name == "CHARSET")
                    {
                        content.Charset = value;
                    }
                    else if (name == "X-SERVICE-TYPE")
                    {
                        // Named parameters other than TYPE, ENCODING, CHARSET and X-SERVICE-TYPE
                        // are dropped.
                        content.Service = value;
                    }
                }
                return content;
            }

            public string Text()
            {
                return this.Decode(this.Value);
            }

            /// <summary>
            /// The parts of a structured value, at least count of them (missing ones empty).
            /// </summary>
            public string[] Components(int count)
            {
                // Splitting before decoding keeps escaped semicolons inside a component;
                // "Doe;John" with count 5 gives Doe, John and three empty strings.
                List<string> parts = this.Split(';');
                while (parts.Count < count)
                {
                    parts.Add(string.Empty);
                }
                return parts.ConvertAll(this.Decode).ToArray();
            }

            /// <summary>
            /// Splits the raw value at each separator that no backslash escapes.
            /// </summary>
            public List<string> Split(char separator)
            {
                List<string> parts = new List<string>();
                StringBuilder part = new StringBuilder();
                for (int i = 0; i < this.Value.Length; i++)
                {
                    if (this.Value[i] == '\\' && i + 1 < this.Value.Length)
                    {
                        // The backslash and the character after it are both kept, so Decode can
                        // resolve the escape later; a backslash at the very end is kept as a plain
                        // character.
                        part.Append(this.Value[i]).Append(this.Value[++i]);
                    }
                    else if (this.Value[i] == separator)
                    {
                        parts.Add(part.ToString());
                        part.Clear();
                    }
                    else
                    {
                        part.Append(this.Value[i]);
                    }
                }
                // The last piece is always added, so an empty value gives one empty part and
                // "a;;b" gives a, empty and b.
                parts.Add(part.ToString());
                return parts;
            }

            /// <summary>
            /// Decodes QUOTED-PRINTABLE in the line's CHARSET (UTF-8 when it names none or one
            /// this machine lacks), then the escapes \n, \, \; and \\.
            /// </summary>
            public string Decode(string raw)
            {
                if (this.Encoding == "QUOTED-PRINTABLE")
                {
                    List<byte> bytes = new List<byte>();
                    for (int i = 0; i < raw.Length; i++)
                    {
                        int code;
                        // An equals sign followed by two hex digits becomes one byte.
                        if (raw[i] == '=' && i + 2 < raw.Length && int.TryParse(raw.Substring(i + 1, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out code))
                        {
                            bytes.Add((byte)code);
                            i += 2;
                        }
                        else if (raw[i] != '=')
                        {
                            bytes.AddRange(System.Text.Encoding.UTF8.GetBytes(raw[i].ToString()));
                        }
                    }
                    Encoding charset = System.Text.Encoding.UTF8;
                    try
                    {
                        // An unknown CHARSET throws in GetEncoding, and the catch leaves UTF-8 in
                        // place.
                        charset = string.IsNullOrEmpty(this.Charset) ? charset : System.Text.Encoding.GetEncoding(this.Charset);
                    }
                    catch (Exception)
                    {
                    }
                    raw = charset.GetString(bytes.ToArray());
                }
                StringBuilder text = new StringBuilder();
                for (int i = 0; i < raw.Length; i++)
                {
                    if (raw[i] == '\\' && i + 1 < raw.Length)
                    {
                        char next = raw[++i];
                        if (next == 'n' || next == 'N')
                        {
                            // An escaped n in either case becomes CRLF; an escape not listed here
                            // keeps both its backslash and its character.
                            text.Append("\r\n");
                        }
                        else if (next == ',' || next == ';' || next == '\\' || next == ':')
                        {
                            text.Append(next);
                        }
                        else
                        {
                            text.Append('\\').Append(next);
                        }
                    }
                    else
                    {
                        text.Append(raw[i]);
                    }
                }
                return text.ToString();
            }
        }
    }
}
