/*
 * Builds two vCard files in a mock backup and checks the contact.dat that the backup conversion
 * makes from them, once for each phone category. The first is a 3.0 card with grouped labels,
 * escapes and a folded base64 photo; the second is a 2.1 card with quoted-printable UTF-8 fields.
 * ConvertBackup writes both cards under addressbook next to an address-book backup info and
 * returns the converted folder. The theory then reads values back by key through Backups.Values
 * and opens the extracted photo in the Faces folder.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using Xunit;

namespace BackupInfoParse.Tests
{
    public class ContactsTests
    {
        /// <summary>
        /// An iPhone 3.0 card with labels, related names, dates and a folded base64 photo.
        /// </summary>
        public static string IPhoneCard()
        {
            string photo;
            // The photo is a real 4x4 PNG with one red pixel, so the test can decode the extracted
            // file at the end and check its width.
            using (Bitmap bitmap = new Bitmap(4, 4))
            using (MemoryStream stream = new MemoryStream())
            {
                bitmap.SetPixel(1, 1, Color.Red);
                bitmap.Save(stream, ImageFormat.Png);
                photo = Convert.ToBase64String(stream.ToArray());
            }
            // The PHOTO value is split after its first 20 base64 characters by CRLF plus a space,
            // a folded line the parser must join back before decoding. Labels such as _$!<Work>!$_
            // attach to their property through the shared itemN prefix.
            return "BEGIN:VCARD\r\nVERSION:3.0\r\nN:Appleseed;John;Q;Dr.;Jr.\r\nFN:John Appleseed\r\n"
                + "ORG:Apple Inc.;Engineering\r\nTITLE:Engineer\r\n"
                + "item1.EMAIL;type=INTERNET;type=WORK;type=pref:john@apple.com\r\nitem1.X-ABLabel:_$!<Work>!$_\r\n"
                + "item2.EMAIL;type=INTERNET:john@school.edu\r\nitem2.X-ABLabel:School\r\n"
                + "TEL;type=CELL;type=VOICE;type=pref:+1 555 0100\r\nTEL;type=HOME;type=FAX:555 0102\r\n"
                + "item3.ADR;type=HOME;type=pref:;;1 Infinite Loop;Cupertino;CA;95014;USA\r\n"
                + "item4.X-ABRELATEDNAMES:Jane\r\nitem4.X-ABLabel:_$!<Mother>!$_\r\n"
                + "item5.X-ABDATE:2010-06-01\r\nitem5.X-ABLabel:_$!<Anniversary>!$_\r\n"
                + "NOTE:Line one\\nLine two\\, with comma\r\nBDAY;value=date:1980-05-17\r\nX-AIM:johnaim\r\n"
                + "PHOTO;ENCODING=b;TYPE=PNG:" + photo.Substring(0, 20) + "\r\n " + photo.Substring(20) + "\r\nEND:VCARD\r\n";
        }

        /// <summary>
        /// A 2.1 card with QUOTED-PRINTABLE UTF-8 Chinese names, several numbers and emails.
        /// </summary>
        public const string AndroidCard = "BEGIN:VCARD\r\nVERSION:2.1\r\n"
            + "N;CHARSET=UTF-8;ENCODING=QUOTED-PRINTABLE:=E5=BC=A0;=E4=B8=89;;;\r\n"
            + "FN;CHARSET=UTF-8;ENCODING=QUOTED-PRINTABLE:=E5=BC=A0=E4=B8=89\r\n"
            + "TEL;CELL:13800000001\r\nTEL;WORK;VOICE:010-1234\r\n"
            + "EMAIL;HOME:zs@home.cn\r\nEMAIL;WORK:zs@work.cn\r\nX-JABBER:zs@jabber.cn\r\n"
            + "NOTE;CHARSET=UTF-8;ENCODING=QUOTED-PRINTABLE:=E5=A4=87=E6=B3=A8=\r\n=E4=B8=80\r\n"
            + "END:VCARD\r\n";

        /// <summary>
        /// Writes backup info for the given category with only the address-book module and puts
        /// both cards under addressbook. It then returns the path that ConvertBackupInfo gives for
        /// a fresh destination, which the test treats as the folder holding contact.dat and Faces.
        /// </summary>
        private static string ConvertBackup(LibPhoneCategory category)
        {
            string folder = Backups.NewFolder();
            Backups.WriteBackupInfo(folder, category, BackupRestoreModule.AddressBook);
            Backups.Write(folder, "addressbook/iphone.vcf", IPhoneCard());
            Backups.Write(folder, "addressbook/android.vcf", AndroidCard);
            return Backups.ConvertBackupInfo(folder, Backups.NewFolder());
        }

        /// <summary>
        /// Runs once per category, so both cards must convert the same way whichever platform the
        /// backup info names.
        /// </summary>
        [Theory]
        [InlineData(LibPhoneCategory.iOS)]
        [InlineData(LibPhoneCategory.Android)]
        public void ContactsOfBothCardsLandInContactDat(LibPhoneCategory category)
        {
            string tmp = ConvertBackup(category);
            string contacts = Path.Combine(tmp, "contact.dat");

            // The surname may be stored under either key 323 or 322, so both lists are searched
            // together.
            Assert.Contains("Appleseed", Backups.Values(contacts, "323").Concat(Backups.Values(contacts, "322")));
            // This surname can only come from the quoted-printable N field of the 2.1 card.
            Assert.Contains("张", Backups.Values(contacts, "323").Concat(Backups.Values(contacts, "322")));
            // Both sides are sorted because the order across the two cards isn't fixed. The four
            // numbers are every TEL value from both cards, fax and work lines included.
            Assert.Equal(new[] { "+1 555 0100", "555 0102", "13800000001", "010-1234" }.OrderBy(n => n), Backups.Values(contacts, "345").OrderBy(n => n));
            // Grouped item1 and item2 emails must appear, and the X-JABBER address must not, since
            // the list has to match exactly.
            Assert.Equal(new[] { "john@apple.com", "john@school.edu", "zs@home.cn", "zs@work.cn" }.OrderBy(n => n), Backups.Values(contacts, "355").OrderBy(n => n));
            Assert.Contains("1 Infinite Loop", Backups.Values(contacts, "367"));
            Assert.Equal(new[] { "1", "8" }, Backups.Values(contacts, "384").OrderBy(code => code));
            // Exactly two distinct values are expected here across both cards.
            Assert.Equal(2, Backups.Values(contacts, "303").Distinct().Count());
            // The escaped \, in the NOTE must come out as a plain comma.
            Assert.Contains(Backups.Values(contacts, "304"), note => note.Contains("Line two, with comma"));
            Assert.Contains(Backups.Values(contacts, "304"), note => note.Contains("备注一"));
            // Exactly one non-empty value is expected: the file name under Faces. A width of 4
            // shows the folded base64 was rejoined and decoded intact.
            string face = Backups.Values(contacts, "309").Single(name => name.Length > 0);
            using (Image image = Image.FromFile(Path.Combine(tmp, "Faces", face)))
            {
                Assert.Equal(4, image.Width);
            }
        }
    }
}
