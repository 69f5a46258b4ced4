/*
 * Checks the vCard reader. Each test writes card text to a file in a fresh folder, parses it with
 * vCardCollection.FromFile and asserts on the typed properties. The cases cover line folding with
 * mixed line endings, escapes and value splitting, quoted-printable values in their charset, and
 * itemN group labels that set known or custom types. They also cover TYPE parameters mapped onto
 * the phone, email and address enums, and files DES-encrypted with the backup key and IV that
 * parse only when that key is supplied.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using PriviZo.PDI.rfc2426;
using Xunit;

namespace BackupInfoParse.Tests
{
    public class VCardTests
    {
        /// <summary>
        /// Each call writes to its own new folder, so files never collide between tests.
        /// </summary>
        private static vCardCollection Read(string text)
        {
            string path = Path.Combine(Backups.NewFolder(), "cards.vcf");
            File.WriteAllText(path, text);
            return vCardCollection.FromFile(path);
        }

        [Fact]
        public void FoldedLinesEscapesAndSeveralCards()
        {
            // The first card uses bare LF endings and the second CRLF, and both must parse. FN
            // folds onto a line starting with two spaces: unfolding drops the break and one space,
            // leaving John Appleseed.
            var cards = Read("BEGIN:VCARD\nVERSION:3.0\nFN:John\n  Appleseed\nNOTE:a\\, b\\; c\\nd\n\tend\nORG:Acme\\; Co;Sales\nNICKNAME:Jo,Johnny\nEND:VCARD\n"
                + "BEGIN:VCARD\r\nFN:Second\r\nEND:VCARD\r\n");

            Assert.Equal(2, cards.Count);
            Assert.Equal("John Appleseed", cards[0].FormattedName);
            // \, and \; unescape, \n becomes CRLF, and the tab-led fold joins d with end into
            // dend.
            Assert.Equal("a, b; c\r\ndend", cards[0].Notes.Single().Data);
            // The escaped semicolon stays in the organization name, while the plain one splits off
            // Sales as the second part.
            Assert.Equal("Acme; Co", cards[0].Organizations.Single().Title);
            Assert.Equal("Sales", cards[0].Organizations.Single().Location);
            // NICKNAME is split on its comma into two entries.
            Assert.Equal(new[] { "Jo", "Johnny" }, cards[0].NickNames.Select(n => n.Data));
            Assert.Equal("Second", cards[1].FormattedName);
            // A card without an N line has a null Name, and without BDAY its BirthDate is
            // DateTime.MinValue.
            Assert.Null(cards[1].Name);
            Assert.Equal(DateTime.MinValue, cards[1].BirthDate);
        }

        [Fact]
        public void QuotedPrintableInItsCharset()
        {
            var card = Read("BEGIN:VCARD\r\nVERSION:2.1\r\n"
                + "N;CHARSET=UTF-8;ENCODING=QUOTED-PRINTABLE:=E5=BC=A0;=E4=B8=89=\r\n=E4=B8=89;;;\r\n"
                + "NOTE;ENCODING=QUOTED-PRINTABLE:caf=C3=A9 =3D ok\r\n"
                + "TITLE;CHARSET=NO-SUCH-CHARSET;QUOTED-PRINTABLE:=E7=BB=8F=E7=90=86\r\nEND:VCARD\r\n").Single();

            // N parts are split on semicolons after decoding. The soft break (= before CRLF) joins
            // both encoded pieces into the given name 三三.
            Assert.Equal("张", card.Name.LastName);
            Assert.Equal("三三", card.Name.FirstName);
            // NOTE has no CHARSET, yet its bytes still decode as UTF-8 to café, and =3D becomes =.
            Assert.Equal("café = ok", card.Notes.Single().Data);
            // An unknown charset and a bare QUOTED-PRINTABLE parameter don't stop decoding, and
            // the TITLE text is expected in Department.
            Assert.Equal("经理", card.Department);
        }

        [Fact]
        public void GroupLabelsNameTheType()
        {
            // Each itemN.X-ABLabel names the type of the property that shares its itemN prefix. A
            // _$!<...>!$_ label maps to a known kind, and any other text gives Custom with the
            // text kept as the label.
            var card = Read("BEGIN:VCARD\r\nVERSION:3.0\r\n"
                + "item1.X-ABRELATEDNAMES;type=pref:Jane\r\nitem1.X-ABLabel:_$!<Mother>!$_\r\n"
                + "item2.X-ABRELATEDNAMES:Bob\r\nitem2.X-ABLabel:Buddy\r\n"
                + "item3.X-ABDATE:2010-06-01\r\nitem3.X-ABLabel:_$!<Anniversary>!$_\r\n"
                + "item4.URL:http://example.com\r\nitem4.X-ABLabel:_$!<HomePage>!$_\r\n"
                + "item5.EMAIL;type=INTERNET:j@school.edu\r\nitem5.X-ABLabel:School\r\n"
                + "item6.TEL:555\r\nitem6.X-ABLabel:Boat\r\n"
                + "IMPP;X-SERVICE-TYPE=QQ;type=HOME:x-apple:12345\r\nX-AIM;type=WORK:johnaim\r\nEND:VCARD\r\n").Single();

            Assert.Equal(RelatedKind.Mother, card.ContactRelateds[0].Kind);
            Assert.Equal(RelatedKind.Custom, card.ContactRelateds[1].Kind);
            Assert.Equal("Buddy", card.ContactRelateds[1].Label);
            Assert.Equal(DateType_enum.Anniversary, card.Dates.Single().DateType);
            Assert.Equal(new DateTime(2010, 6, 1), card.Dates.Single().DateValue);
            Assert.Equal(UrlType_enum.homepage, card.Urls.Single().AddressType);
            Assert.Equal(EmailAddressType_enum.Custom, card.EmailAddresses.Single().EmailType);
            Assert.Equal("School", card.EmailAddresses.Single().CustomType);
            Assert.Equal(PhoneNumberType_enum.Custom, card.PhoneNumbers.Single().NumberType);
            Assert.Equal("Boat", card.PhoneNumbers.Single().CustomType);
            // IMPP takes its label from X-SERVICE-TYPE and X-AIM from the property name. The
            // scheme before the colon is stripped from the IMPP address.
            Assert.Equal(new[] { "QQ", "AIM" }, card.IMAddresses.Select(im => im.Label));
            Assert.Equal(new[] { "12345", "johnaim" }, card.IMAddresses.Select(im => im.Address));
            // HOME and WORK type parameters map to the IM enum's home and work.
            Assert.Equal(new[] { IMType_enum.home, IMType_enum.work }, card.IMAddresses.Select(im => im.Type).ToArray());
        }

        [Fact]
        public void TypeParametersMapOntoTheEnums()
        {
            var card = Read("BEGIN:VCARD\r\nVERSION:2.1\r\n"
                + "TEL;HOME;FAX:1\r\nTEL;TYPE=WORK,CELL:2\r\nTEL;type=CELL;type=VOICE;type=pref:3\r\nTEL;PREF:4\r\nTEL;X-Office:5\r\nTEL:6\r\n"
                + "EMAIL;TYPE=INTERNET:a@x\r\nEMAIL;type=INTERNET;type=WORK;type=pref:b@x\r\nEMAIL:c@x\r\nEMAIL;PREF:d@x\r\n"
                + "ADR;DOM:;;Street;;;;\r\nADR;type=HOME;type=pref:;;Street;;;;\r\nEND:VCARD\r\n").Single();

            // Per line: HOME with FAX gives HomeFax, and the comma list WORK,CELL gives
            // WorkMobile. pref beside CELL loses to Mobile, PREF alone gives Preferred, an X- type
            // is Custom, and no type gives None.
            Assert.Equal(new[] { PhoneNumberType_enum.HomeFax, PhoneNumberType_enum.WorkMobile, PhoneNumberType_enum.Mobile, PhoneNumberType_enum.Preferred, PhoneNumberType_enum.Custom, PhoneNumberType_enum.None },
                card.PhoneNumbers.Select(p => p.NumberType).ToArray());
            // The X- prefix is dropped from the custom type text.
            Assert.Equal("Office", card.PhoneNumbers[4].CustomType);
            // INTERNET alone is Internet, WORK wins over INTERNET and pref, no type is None, and
            // PREF alone is PreferredInternet.
            Assert.Equal(new[] { EmailAddressType_enum.Internet, EmailAddressType_enum.work, EmailAddressType_enum.None, EmailAddressType_enum.PreferredInternet },
                card.EmailAddresses.Select(e => e.EmailType).ToArray());
            // The 2.1 bare DOM and the 3.0 type=HOME both set the address type.
            Assert.Equal(new[] { DeliveryAddressType_enum.dom, DeliveryAddressType_enum.home }, card.Addresses.Select(a => a.AddressType).ToArray());
        }

        [Fact]
        public void EncryptedFileIsReadOnlyWithTheKey()
        {
            byte[] plain = Encoding.UTF8.GetBytes("BEGIN:VCARD\r\nFN:Secret\r\nEND:VCARD\r\n");
            string path = Path.Combine(Backups.NewFolder(), "secret.vcf");
            // The card is DES-encrypted with the backup key and IV, which the keyed overload is
            // then given.
            using (SymmetricAlgorithm des = DES.Create())
            using (ICryptoTransform encryptor = des.CreateEncryptor(BackupRestoreInfo.pKey, BackupRestoreInfo.iKey))
            {
                File.WriteAllBytes(path, encryptor.TransformFinalBlock(plain, 0, plain.Length));
            }

            // Without a key the ciphertext yields no cards rather than an error.
            Assert.Empty(vCardCollection.FromFile(path));
            Assert.Equal("Secret", vCardCollection.FromFile(path, BackupRestoreInfo.pKey, BackupRestoreInfo.iKey).Single().FormattedName);
            Assert.Empty(vCardCollection.FromFile(path, new byte[8], new byte[8]));
            // A missing file gives an empty collection instead of throwing.
            Assert.Empty(vCardCollection.FromFile(path + ".missing", BackupRestoreInfo.pKey, BackupRestoreInfo.iKey));
        }
    }
}
