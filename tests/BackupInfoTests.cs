/*
 * Runs BackupInfoConverter from start to finish. Each test builds a backup folder with the Backups
 * helpers: backup.info is written through the HostWritten copies of the index types, and module
 * data as serialized tables, lists or plain files. The test then converts the folder and reads the
 * .dat files the conversion wrote under the _tmp folder. Values picks the data of items by index
 * number in document order. Count reads the count backup.dat gives for a category code, and Listed
 * opens a path a .dat names. Every test makes its own fresh temporary folders, so tests share no
 * files.
 */
using System;
using System.IO;
using System.Linq;
using BackupInfoParse.Helper;
using Xunit;

namespace BackupInfoParse.Tests
{
    public class BackupInfoTests
    {
        [Fact]
        public void IndexIsReadAndWrittenToBackupDat()
        {
            string folder = Backups.NewFolder();
            // WriteBackupInfo gives every module a CountNum of 3, and that 3 is what Count reads
            // back below for category code 14.
            Backups.WriteBackupInfo(folder, LibPhoneCategory.Android, BackupRestoreModule.CallHistory, BackupRestoreModule.Calendar);
            var calls = Backups.Table("calls", "phonenumber", "date", "duration", "calltype");
            calls.Rows.Add("10086", new DateTime(2015, 1, 1, 8, 0, 0), 90L, (int)CallType.IN_MISSED);
            // A DBNull call type must still give a row; it comes out as type 0, while IN_MISSED
            // comes out as 3 under index 4.
            calls.Rows.Add("10010", new DateTime(2015, 1, 2, 8, 0, 0), 30L, DBNull.Value);
            Backups.Serialize(folder, "callhistory/callhistory.dat", calls);

            string tmp = Backups.ConvertBackupInfo(folder, Backups.NewFolder());

            // backup.dat carries the index itself; 5.1 is the Version that WriteBackupInfo writes.
            // Only one category code, 14, is listed under index 10, though two modules are in the
            // index.
            Assert.Equal(new[] { "0" }, Backups.Values(Path.Combine(tmp, "backup.dat"), "1"));
            Assert.Equal(new[] { "5.1" }, Backups.Values(Path.Combine(tmp, "backup.dat"), "6"));
            Assert.Equal(new[] { "14" }, Backups.Values(Path.Combine(tmp, "backup.dat"), "10"));
            Assert.Equal(3, Backups.Count(tmp, "14"));
            // call.dat keeps the row order of the table: the number under index 2, the type under
            // 4 and the duration under 5.
            Assert.Equal(new[] { "10086", "10010" }, Backups.Values(Path.Combine(tmp, "call.dat"), "2"));
            Assert.Equal(new[] { "3", "0" }, Backups.Values(Path.Combine(tmp, "call.dat"), "4"));
            Assert.Equal(new[] { "90", "30" }, Backups.Values(Path.Combine(tmp, "call.dat"), "5"));
        }

        [Fact]
        public void AFileThatIsNoIndexGivesFalse()
        {
            string folder = Backups.NewFolder();
            // A text file stands where a serialized index is expected. Converter returns null
            // rather than throwing, and Convert returns false and leaves the destination empty.
            Backups.Write(folder, "backup.info", "not a serialized index");
            string destination = Backups.NewFolder();

            Assert.Null(RestoreConverter.Converter(Path.Combine(folder, "backup.info")));
            // Convert is given paths joined with backslashes, the same way ConvertBackupInfo
            // builds them.
            Assert.False(BackupInfoConverter.Convert(folder + "\\backup.info", destination + "\\"));
            Assert.Empty(Directory.GetFileSystemEntries(destination));
        }

        [Fact]
        public void NotesAreListed()
        {
            string folder = Backups.NewFolder();
            Backups.WriteBackupInfo(folder, LibPhoneCategory.iOS, BackupRestoreModule.Note);
            // The note is serialized with the HostWritten IOSNote, whose data also holds the label
            // Notes and a Plain content type.
            Backups.Serialize(folder, "note/note.dat", new System.Collections.Generic.List<HostWritten.IOSNote>
            {
                new HostWritten.IOSNote { Title = "Shopping", Content = "Milk, eggs", CreateTime = new DateTime(2015, 1, 1), ModifyTime = new DateTime(2015, 1, 2) },
            });

            string note = Path.Combine(Backups.ConvertBackupInfo(folder, Backups.NewFolder()), "note.dat");

            Assert.Equal(new[] { "Shopping" }, Backups.Values(note, "2"));
            Assert.Equal(new[] { "Milk, eggs" }, Backups.Values(note, "3"));
            // Times come out as Unix seconds. The test expects these unspecified-kind times to
            // count as UTC: midnight gives 1420070400, and the next day adds 86400 to give
            // 1420156800.
            Assert.Equal(new[] { "1420070400" }, Backups.Values(note, "4"));
            Assert.Equal(new[] { "1420156800" }, Backups.Values(note, "5"));
            // Category 42 gets the CountNum of 3 from the index, not the single note that was
            // serialized.
            Assert.Equal(3, Backups.Count(Path.GetDirectoryName(note), "42"));
        }

        [Fact]
        public void MessagesAreListed()
        {
            string folder = Backups.NewFolder();
            Backups.WriteBackupInfo(folder, LibPhoneCategory.iOS, BackupRestoreModule.SMS);
            var messages = Backups.Table("sms", "number", "content", "date", "type", "read");
            // These times are UTC. So 10:00 gives 1422871200, and midnight of the following day
            // gives 1422921600, which is 50400 seconds, or 14 hours, later.
            messages.Rows.Add("10086", "你好", new DateTime(2015, 2, 2, 10, 0, 0, DateTimeKind.Utc), (int)SmsCollectionTypes.DRAFT, true);
            messages.Rows.Add("10010", "sent", new DateTime(2015, 2, 3, 0, 0, 0, DateTimeKind.Utc), (int)SmsCollectionTypes.SENT, false);
            Backups.Serialize(folder, "sms/sms.dat", messages);

            string sms = Path.Combine(Backups.ConvertBackupInfo(folder, Backups.NewFolder()), "sms.dat");

            Assert.Equal(new[] { "10086", "10010" }, Backups.Values(sms, "3"));
            Assert.Equal(new[] { "你好", "sent" }, Backups.Values(sms, "4"));
            Assert.Equal(new[] { "1422871200", "1422921600" }, Backups.Values(sms, "5"));
            // The type is written as the SmsCollectionTypes value, 3 for DRAFT and 2 for SENT, the
            // box codes SmsInfo uses; read comes out as the text True or False.
            Assert.Equal(new[] { "3", "2" }, Backups.Values(sms, "6"));
            Assert.Equal(new[] { "True", "False" }, Backups.Values(sms, "7"));
        }

        [Fact]
        public void PhotosAreCopiedByAlbumAndFilteredFilesLeaveTheCount()
        {
            string folder = Backups.NewFolder();
            Backups.WriteBackupInfo(folder, LibPhoneCategory.iOS, BackupRestoreModule.Photo);
            Backups.Write(folder, "photo/Camera/p1.jpg", "jpeg");
            // Thumbs.db is filtered out. It is neither listed nor counted, so category 24 counts 2
            // files rather than the index's 3.
            Backups.Write(folder, "photo/Camera/Thumbs.db", "thumbs");
            Backups.Write(folder, "photo/Trip/p2.png", "png");

            string tmp = Backups.ConvertBackupInfo(folder, Backups.NewFolder());

            // Album names come from the folders under photo. Their order is not fixed, so both
            // lists are sorted before comparing.
            Assert.Equal(new[] { "Camera", "Trip" }, Backups.Values(Path.Combine(tmp, "picture.dat"), "4").OrderBy(name => name));
            Assert.Equal(new[] { "p1.jpg", "p2.png" }, Backups.Values(Path.Combine(tmp, "picture.dat"), "10").OrderBy(name => name));
            // The copy lies somewhere below the picture folder, so a recursive search finds it.
            Assert.Equal("jpeg", File.ReadAllText(Directory.GetFiles(Path.Combine(tmp, "picture"), "p1.jpg", SearchOption.AllDirectories).Single()));
            Assert.Equal(2, Backups.Count(tmp, "24"));
        }

        [Fact]
        public void ThemesAndWallpapersAreCopiedAndListed()
        {
            string folder = Backups.NewFolder();
            Backups.WriteBackupInfo(folder, LibPhoneCategory.iOS, BackupRestoreModule.Themes, BackupRestoreModule.WallPaper);
            Backups.Write(folder, "themes/dark.theme", "theme");
            Backups.Write(folder, "wallpaper/sea.jpg", "wallpaper");

            string tmp = Backups.ConvertBackupInfo(folder, Backups.NewFolder());

            // Index 9 holds the copy's path relative to the _tmp folder, starting with the module
            // name. Listed turns its backslashes into slashes so the file can be opened.
            string theme = Backups.Values(Path.Combine(tmp, "themes.dat"), "9").Single();
            Assert.StartsWith("Themes", theme);
            Assert.Equal("theme", File.ReadAllText(Backups.Listed(tmp, theme)));
            Assert.Equal(new[] { "5" }, Backups.Values(Path.Combine(tmp, "themes.dat"), "10"));
            string wallpaper = Backups.Values(Path.Combine(tmp, "wallpaper.dat"), "9").Single();
            Assert.StartsWith("WallPaper", wallpaper);
            Assert.Equal("wallpaper", File.ReadAllText(Backups.Listed(tmp, wallpaper)));
        }

        [Fact]
        public void ApplicationRecordsAreCopied()
        {
            string folder = Backups.NewFolder();
            Backups.WriteBackupInfo(folder, LibPhoneCategory.iOS, BackupRestoreModule.ApplicationRecord);
            // The file tree under the package folder is copied unchanged under ApplicationData,
            // and this module adds no category code to backup.dat.
            Backups.Write(folder, "applicationrecord/com.example/Documents/save.db", "record");

            string tmp = Backups.ConvertBackupInfo(folder, Backups.NewFolder());

            Assert.Equal("record", File.ReadAllText(Path.Combine(tmp, "ApplicationData/com.example/Documents/save.db")));
            Assert.Empty(Backups.Values(Path.Combine(tmp, "backup.dat"), "10"));
        }

        [Fact]
        public void MusicAndRingtonesAreCopiedWhereTheDatSays()
        {
            string folder = Backups.NewFolder();
            Backups.WriteBackupInfo(folder, LibPhoneCategory.iOS, BackupRestoreModule.Media, BackupRestoreModule.Ring);
            Backups.Write(folder, "media/music/a.mp3", "song a");
            Backups.Write(folder, "media/music/b.m4a", "song b");
            // desktop.ini is left out, so only the two songs are listed. Their order is not fixed,
            // so the file texts are sorted before comparing.
            Backups.Write(folder, "media/music/desktop.ini", "ini");
            Backups.Write(folder, "ring/ringtones/r1.m4r", "ring");
            Backups.Write(folder, "ring/notifications/n1.caf", "notification");

            string tmp = Backups.ConvertBackupInfo(folder, Backups.NewFolder());

            var music = Backups.Values(Path.Combine(tmp, "music.dat"), "9");
            Assert.Equal(new[] { "song a", "song b" }, music.Select(path => File.ReadAllText(Backups.Listed(tmp, path))).OrderBy(text => text));
            var rings = Backups.Values(Path.Combine(tmp, "ring.dat"), "5");
            // Ringtones are listed before notifications. Index 6 gives 1 for the ringtone and 2
            // for the notification.
            Assert.Equal(new[] { "ring", "notification" }, rings.Select(path => File.ReadAllText(Backups.Listed(tmp, path))));
            Assert.Equal(new[] { "1", "2" }, Backups.Values(Path.Combine(tmp, "ring.dat"), "6"));
        }

        [Fact]
        public void BooksOfReadersAndIBooksPdfsAreCopiedAndListed()
        {
            string folder = Backups.NewFolder();
            Backups.WriteBackupInfo(folder, LibPhoneCategory.iOS, BackupRestoreModule.Books);
            Backups.Write(folder, "books/PandaReader/novel.txt", "novel");
            Backups.Write(folder, "books/iBooks/x.pdf", "pdf");
            // Books.plist maps x.pdf to the name Manual, so the pdf is listed as Manual.pdf, while
            // the reader's txt keeps its own file name; both paths start with /Documents.
            Backups.Write(folder, "books/iBooks/Books.plist", "<?xml version=\"1.0\" encoding=\"UTF-8\"?><plist version=\"1.0\"><dict><key>Books</key><array><dict>"
                + "<key>Path</key><string>x.pdf</string><key>Name</key><string>Manual</string><key>Has Artwork</key><true/><key>isSample</key><false/></dict></array></dict></plist>");

            string tmp = Backups.ConvertBackupInfo(folder, Backups.NewFolder());

            Assert.Equal(new[] { "/Documents/Manual.pdf", "/Documents/novel.txt" }, Backups.Values(Path.Combine(tmp, "AbeEbook.dat"), "4").OrderBy(path => path));
            // ParseiBooks reads the Has Artwork key of the single plist entry as true.
            Assert.True(EBookHelper.ParseiBooks(Path.Combine(folder, "books/iBooks/Books.plist")).Single().HasArtwork);
        }
    }
}
