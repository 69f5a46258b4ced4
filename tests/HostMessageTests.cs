using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace BackupInfoParse.Tests
{
    /// <summary>
    /// Starts the program as the README does, under Mono with the stand-ins of stubs/ (built by
    /// the README's test command): the stand-in host gets the result message.
    /// </summary>
    public class HostMessageTests
    {
        private static readonly string Program = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BackupInfoParse.exe");

        private static string StubBuild()
        {
            DirectoryInfo folder = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            // Walks up from the test output folder to the first ancestor that holds a stubs
            // folder.
            while (!Directory.Exists(Path.Combine(folder.FullName, "stubs")))
            {
                folder = folder.Parent;
            }
            return Path.Combine(folder.FullName, "stubs", "build");
        }

        /// <summary>
        /// Runs the program, with the Mono that runs the tests, while the stand-in host runs, and
        /// returns the message the host got. Mono splits the arguments as a shell does, so single
        /// quotes keep the backslashes.
        /// </summary>
        private static string Run(string backupFile, string destination, string id)
        {
            // The host starts first with standard output redirected, because the message it gets
            // is read from that output.
            ProcessStartInfo hostStart = new ProcessStartInfo(Path.Combine(StubBuild(), "91Assist")) { UseShellExecute = false, RedirectStandardOutput = true };
            using (Process host = Process.Start(hostStart))
            {
                try
                {
                    // Gives the host time to start before the program looks for it.
                    System.Threading.Thread.Sleep(300);
                    // MainModule of the current process is the Mono runtime running the tests, so
                    // the program runs under the same Mono.
                    ProcessStartInfo start = new ProcessStartInfo(Process.GetCurrentProcess().MainModule.FileName, Program + " '" + backupFile + "' '" + destination + "' " + id) { UseShellExecute = false };
                    start.EnvironmentVariables["MONO_IOMAP"] = "all";
                    // Puts the stub build on the native library search path, so the program's
                    // user32 calls load from there.
                    start.EnvironmentVariables["LD_LIBRARY_PATH"] = StubBuild();
                    using (Process program = Process.Start(start))
                    {
                        // WaitForExit returns false after 60 seconds, failing the test if the
                        // program hangs.
                        Assert.True(program.WaitForExit(60000));
                    }
                    return host.StandardOutput.ReadLine();
                }
                finally
                {
                    // The host is killed in finally, so it never outlives the test, even when an
                    // assertion fails.
                    host.Kill();
                }
            }
        }

        [Fact]
        public void HostGetsTheResultOfAConversion()
        {
            string folder = Backups.NewFolder();
            // The phone value "138" names the device, which is why the _tmp folder's name ends in
            // "(138)".
            Backups.Write(folder, "package.json", "{\"time\": \"1700000000\", \"phone\": \"138\"}");
            Backups.Write(folder, "sms.json", "[{\"id\":\"1\",\"body\":\"hello\",\"date\":\"1700000000\",\"address\":\"10086\",\"read\":\"1\",\"type\":\"1\"}]");
            string destination = Backups.NewFolder();

            string message = Run(folder + "\\package.json", destination + "\\", "7");

            // The destination holds only the one folder the conversion wrote; its path is rebuilt
            // with a backslash, the form in which the program was given the destination.
            string tmp = destination + "\\" + Directory.GetFileSystemEntries(destination)[0].Substring(destination.Length + 1);
            Assert.Equal("True|7|" + tmp, message);
            Assert.EndsWith("(138)_tmp", tmp);
            Assert.Contains("Sent msg result is 1", File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BackupInfoParse.log")));
        }

        [Fact]
        public void AFailedConversionIsReportedAndItsFolderRemoved()
        {
            string folder = Backups.NewFolder();
            Backups.Write(folder, "package.json", "{\"time\": \"1700000000\", \"phone\": \"139\"}");
            string destination = Backups.NewFolder();

            string message = Run(folder + "\\package.json", destination + "\\", "8");

            Assert.StartsWith("False|8|" + destination + "\\", message);
            Assert.EndsWith("(139)_tmp", message);
            // Expects the failed conversion's _tmp folder to be deleted, so nothing is left in the
            // destination.
            Assert.Empty(Directory.GetFileSystemEntries(destination));
        }
    }
}
