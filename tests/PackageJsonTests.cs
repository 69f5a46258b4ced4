/*
 * Builds a mock JSON-based phone backup, made of a package.json and one list file per module, then
 * runs the converter's Convert on it and checks what it writes. Convert takes the package.json
 * path and a destination ending in a backslash. It exposes its working folder through the static
 * destDirectoryPath, which the tests read right after each call. A second call in the same test
 * shows that field and the output follow the latest conversion. The last test shows that a package
 * with no module lists makes Convert return false and leaves no backup.dat.
 */
using System.IO;
using Xunit;

namespace BackupInfoParse.Tests
{
    public class PackageJsonTests
    {
        /// <summary>
        /// A package.json backup with every kind of module file, taken 2023-11-14 22:13:20 UTC.
        /// </summary>
        private static string MakeBackup()
        {
            string folder = Backups.NewFolder();
            Backups.Write(folder, "package.json", "{\"time\": \"1700000000\", \"phone\": \"13800138000\"}");
            Backups.Write(folder, "contact.json", "[{\"contactId\":\"1\",\"detail\":{\"fields\":[{\"type\":\"phone\",\"fid\":\"11\",\"type_code\":\"2\",\"value\":\"13800000001\"},{\"type\":\"email\",\"fid\":\"12\",\"type_code\":\"1\",\"value\":\"zs@example.com\"}]},\"basic\":{\"name\":\"张三\"}}]");
            // The first message's date is in milliseconds and the second's in seconds, so both
            // forms are exercised.
            Backups.Write(folder, "sms.json", "[{\"id\":\"1\",\"body\":\"hello\",\"date\":\"1700000000000\",\"address\":\"10086\",\"read\":\"1\",\"type\":\"1\"},{\"id\":\"2\",\"body\":\"bye\",\"date\":\"1700000100\",\"address\":\"10010\",\"read\":\"0\",\"type\":\"2\"}]");
            Backups.Write(folder, "callrecord.json", "[{\"number\":\"10086\",\"date\":\"1700000000\",\"duration\":\"60\",\"new\":\"1\",\"type\":\"in\"}]");
            Backups.Write(folder, "apk.json", "[{\"package\":\"com.example\",\"version_name\":\"1.2\",\"localpath\":\"/sdcard/apk/example.apk\"}]");
            Backups.Write(folder, "apk/example.apk", "apk");
            Backups.Write(folder, "camera.json", "[{\"path\":\"/sdcard/DCIM/Camera/a.jpg\",\"localpath\":\"/camera/a.jpg\"}]");
            Backups.Write(folder, "camera/a.jpg", "jpeg");
            // The second music entry names a file that is never written to the backup.
            Backups.Write(folder, "music.json", "[{\"path\":\"/sdcard/Music/s.mp3\",\"localpath\":\"/music/s.mp3\",\"size\":\"3\",\"id\":\"7\"},{\"path\":\"/sdcard/Music/gone.mp3\",\"localpath\":\"/music/gone.mp3\",\"size\":\"3\",\"id\":\"8\"}]");
            Backups.Write(folder, "music/s.mp3", "mp3");
            return folder;
        }

        [Fact]
        public void ConvertWritesEveryModuleAndItsCount()
        {
            string backup = MakeBackup();
            string destination = Backups.NewFolder();
            // The destination is passed with a trailing backslash.
            Assert.True(BaiduBackupInfoConverter.Convert(backup + "\\package.json", destination + "\\"));

            // destDirectoryPath is static and set by Convert, so it must be read before another
            // conversion runs.
            string tmp = BaiduBackupInfoConverter.destDirectoryPath;
            // The working folder name ends with the package.json phone number in parentheses and a
            // _tmp suffix.
            Assert.EndsWith("(13800138000)_tmp", tmp);
            // Module counts are read back from the working folder under fixed codes.
            Assert.Equal(1, Backups.Count(tmp, "11"));
            Assert.Equal(2, Backups.Count(tmp, "12"));
            Assert.Equal(1, Backups.Count(tmp, "14"));
            Assert.Equal(1, Backups.Count(tmp, "31"));
            Assert.Equal(1, Backups.Count(tmp, "24"));
            Assert.Equal(1, Backups.Count(tmp, "21"));

            Assert.Contains("张三", Backups.Values(Path.Combine(tmp, "contact.dat"), "321"));
            Assert.Contains("13800000001", Backups.Values(Path.Combine(tmp, "contact.dat"), "345"));
            // Messages keep their list order.
            Assert.Equal(new[] { "hello", "bye" }, Backups.Values(Path.Combine(tmp, "sms.dat"), "4"));
            // The 13-digit 1700000000000 is cut to the seconds value 1700000000, while the
            // 10-digit 1700000100 passes through unchanged.
            Assert.Equal(new[] { "1700000000", "1700000100" }, Backups.Values(Path.Combine(tmp, "sms.dat"), "5"));
            Assert.Equal(new[] { "10086" }, Backups.Values(Path.Combine(tmp, "call.dat"), "2"));
            // The app keeps its package name and version. Its path is rewritten to Applications\
            // plus the apk file name, and the file is copied there.
            Assert.Equal(new[] { "com.example", "1.2", "Applications\\example.apk" }, new[] { Backups.Values(Path.Combine(tmp, "app.dat"), "2")[0], Backups.Values(Path.Combine(tmp, "app.dat"), "3")[0], Backups.Values(Path.Combine(tmp, "app.dat"), "4")[0] });
            Assert.Equal("apk", File.ReadAllText(Path.Combine(tmp, "Applications/example.apk")));
            // The first music value resolves to a file through Backups.Listed, and its content
            // shows it is the copied s.mp3.
            string music = Backups.Values(Path.Combine(tmp, "music.dat"), "9")[0];
            Assert.Equal("mp3", File.ReadAllText(Backups.Listed(tmp, music)));
            // Exactly one a.jpg is expected anywhere under picture, however deep the converter
            // nests it.
            Assert.Single(Directory.GetFiles(Path.Combine(tmp, "picture"), "a.jpg", SearchOption.AllDirectories));

            // A second conversion in the same process, of a camera list that names a missing photo.
            Backups.Write(backup, "camera.json", "[{\"path\":\"/sdcard/DCIM/Camera/gone.jpg\",\"localpath\":\"/camera/gone.jpg\"},{\"path\":\"/sdcard/DCIM/Camera/a.jpg\",\"localpath\":\"/camera/a.jpg\"}]");
            Assert.True(BaiduBackupInfoConverter.Convert(backup + "\\package.json", Backups.NewFolder() + "\\"));
            // Only a.jpg is listed: the missing gone.jpg is left out, and the earlier run's entry
            // isn't repeated.
            Assert.Equal(new[] { "a.jpg" }, Backups.Values(Path.Combine(BaiduBackupInfoConverter.destDirectoryPath, "picture.dat"), "10"));
        }

        [Fact]
        public void ConvertOfAPackageWithoutModuleFilesFails()
        {
            string folder = Backups.NewFolder();
            Backups.Write(folder, "package.json", "{\"time\": \"1700000000\", \"phone\": \"139\"}");
            string destination = Backups.NewFolder();

            // With only package.json present, Convert returns false.
            Assert.False(BaiduBackupInfoConverter.Convert(folder + "\\package.json", destination + "\\"));
            // No backup.dat is left in the working folder that the failed call named.
            Assert.False(File.Exists(Path.Combine(BaiduBackupInfoConverter.destDirectoryPath, "backup.dat")));
        }
    }
}
