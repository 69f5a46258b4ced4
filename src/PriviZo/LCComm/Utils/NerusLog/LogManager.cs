/*
 * Appends timestamped lines to BackupInfoParse.log in the program's base directory, serialized by
 * a single lock.
 */
namespace PriviZo.LCComm.Utils.NerusLog
{
    using System;
    using System.IO;

    /// <summary>
    /// Writes time-stamped lines to BackupInfoParse.log beside the program. Logging never throws.
    /// </summary>
    public static class LogManager
    {
        private static readonly object locker = new object();

        public static string LogFilePath
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BackupInfoParse.log"); }
        }

        public static void LogMsg(string msg)
        {
            // The lock keeps lines from concurrent threads of this process from mixing in the
            // file.
            lock (locker)
            {
                try
                {
                    // The timestamp has millisecond precision; any failure to write is swallowed,
                    // so the line is lost.
                    File.AppendAllText(LogFilePath, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + msg + Environment.NewLine);
                }
                catch
                {
                }
            }
        }

        public static void LogError(Exception ex)
        {
            // Concatenation calls the exception's ToString, so the type, message and stack trace
            // all go into the line.
            LogMsg("ERROR " + ex);
        }
    }
}
