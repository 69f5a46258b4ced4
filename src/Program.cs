/*
 * Entry point that converts a backup description file into a destination directory and then
 * reports the outcome to a host window. The file name in the first argument selects one of two
 * converters. The second argument is the destination, and the third is a token echoed back
 * unchanged. The report is sent only when a process with the expected name is running and its
 * window is found.
 */
using BackupInfoParse.Helper;
using PriviZo.LCComm.Utils.NerusLog;
using Newtonsoft.Json;
using System;
using System.Text;
using System.IO;
using System.Diagnostics;
using System.Threading;
using System.Security.Cryptography;

namespace BackupInfoParse
{
    class Program
    {
        static void Main(string[] args)
        {
            bool rvalue = false;
            // Waits two seconds before looking at the arguments.
            System.Threading.Thread.Sleep(2000);
            // The file name is whatever follows the last backslash, so C:\data\backup.info gives
            // backup.info. A path without a backslash is used whole.
            string fileName = (args != null && args.Length > 0) ? args[0].Substring(args[0].LastIndexOf("\\") + 1) : string.Empty;

            // Exactly three arguments are required. Any other count or file name skips conversion
            // and leaves rvalue false.
            if (args != null && args.Length == 3 && fileName == "backup.info")
            {
                string backupFilePath = args[0];
                string destDirectoryPath = args[1];

                if (File.Exists(backupFilePath))
                {
                    rvalue = BackupInfoConverter.Convert(backupFilePath, destDirectoryPath);
                }
            }
            else if (args != null && args.Length == 3 && fileName == "package.json")
            {
                string baiduBackupFilePath = args[0];
                string destDirectoryPath = args[1];

                if (File.Exists(baiduBackupFilePath))
                {
                    rvalue = BaiduBackupInfoConverter.Convert(baiduBackupFilePath, destDirectoryPath);
                }
            }

            try
            {
                // Reporting runs even when no conversion took place. For an unrecognized file
                // name, sendMsg then stays empty.
                Process[] hostProcesses = Process.GetProcessesByName("91Assist");
                if (hostProcesses != null && hostProcesses.Length > 0)
                {
                    IntPtr hostWindow = ImportFromDLL.FindWindow("91Helper_112233445566778899", null);
                    if (hostWindow != IntPtr.Zero)
                    {
                        string sendMsg = string.Empty;
                        if (fileName == "backup.info")
                        {
                            // The message has the form result|token|directory and ends with a null
                            // character, for example "False|abc|" followed by the directory the
                            // converter recorded.
                            sendMsg = rvalue.ToString() + "|" + args[2] + "|" + BackupInfoConverter.destDirectoryPath + "\0";
                        }
                        else if (fileName == "package.json")
                        {
                            sendMsg = rvalue.ToString() + "|" + args[2] + "|" + BaiduBackupInfoConverter.destDirectoryPath + "\0";
                        }
                        if (!rvalue)
                        {
                            try
                            {
                                // On failure, the first converter's directory is deleted if it
                                // exists, otherwise the second's. Deletion errors are ignored so
                                // that the message is still sent.
                                if (Directory.Exists(BackupInfoConverter.destDirectoryPath))
                                {
                                    Directory.Delete(BackupInfoConverter.destDirectoryPath, true);
                                }
                                else if (Directory.Exists(BaiduBackupInfoConverter.destDirectoryPath))
                                {
                                    Directory.Delete(BaiduBackupInfoConverter.destDirectoryPath, true);
                                }
                            }
                            catch
                            {
                            }
                        }
                        // The host gets message code 12 with wParam 7 and the text. The returned
                        // value is only logged.
                        int hresult = ImportFromDLL.SendMessage(hostWindow, 12, 7, sendMsg);
                        LogManager.LogMsg(string.Format("Sent msg result is {0}", hresult));
                        LogManager.LogMsg(string.Format("Sent msg string is {0}", sendMsg));
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception while finding the host or sending is logged rather than rethrown,
                // so the process exits normally.
                LogManager.LogError(ex);
            }
        }
    }
}
