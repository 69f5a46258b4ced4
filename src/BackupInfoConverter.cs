/*
 * Converts a parsed backup description into a working folder of per-category content plus a
 * backup.dat summary written as typed XML. Convert parses the source file, builds a timestamped
 * folder name with the device name, creates that folder with a "_tmp" suffix under the target
 * root, and passes each supported module to its category builder. The builders and
 * CreateGeneralInfo share the static source and destination paths and the modelAdjustCount
 * tallies. Convert calls CreateGeneralInfo only after the module loop, so the summary sees
 * whatever state that loop left in the shared fields. Helpers give UTF-8 byte lengths for the XML
 * length attributes, filter system files by extension, and copy files in chunks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using PriviZo.LCComm.Utils.NerusLog;

namespace BackupInfoParse
{
    public partial class BackupInfoConverter
    {
        /// <summary>
        /// Working folder for the current conversion, set by Convert to the target root plus the
        /// timestamped name and "_tmp". CreateGeneralInfo writes backup.dat here and also derives
        /// the root path from it. Because the field is static, each Convert call replaces the
        /// previous value.
        /// </summary>
        public static string destDirectoryPath = string.Empty;
        /// <summary>
        /// Folder holding the parsed backup file, taken as everything before the last backslash of
        /// the path passed to Convert. It is reset on every Convert call.
        /// </summary>
        static string sourceDirectoryPath = string.Empty;
        // Counts, by category code, the files an export left out; CreateGeneralInfo subtracts
        // them from the module's count.
        static Dictionary<int, int> modelAdjustCount = new Dictionary<int, int>();
        // System files that sit beside media and are no media themselves.
        static string[] filterFileExtension = new string[] { ".db", ".ini", ".tmp" };

        /// <summary>
        /// 开始转换备份信息文件
        /// </summary>
        public static bool Convert(string filePath, string V5BackupDictoryPath)
        {
            // Stays false when the path is null, empty or missing, when the parser returns null,
            // or when any later step throws.
            var res = false;
            if (!string.IsNullOrEmpty(filePath) && File.Exists(filePath))
            {
                try
                {
                    // Parsing happens inside the try, so a parser exception is logged and reported
                    // as false instead of reaching the caller.
                    var backupInfo = RestoreConverter.Converter(filePath);
                    if (backupInfo != null)
                    {
                        // Builds yyyyMMddHHmmss by padding each part below 10 with a leading zero,
                        // then appends the device display name in parentheses. Month 3 becomes
                        // "03" while 11 stays "11", and a time of 9:05:30 gives "090530".
                        var folderName = backupInfo.BackupAndRestoreDate.Year.ToString()
                           + (backupInfo.BackupAndRestoreDate.Month >= 10 ? backupInfo.BackupAndRestoreDate.Month.ToString() : "0" + backupInfo.BackupAndRestoreDate.Month.ToString())
                           + (backupInfo.BackupAndRestoreDate.Day >= 10 ? backupInfo.BackupAndRestoreDate.Day.ToString() : "0" + backupInfo.BackupAndRestoreDate.Day.ToString())
                           + (backupInfo.BackupAndRestoreDate.Hour >= 10 ? backupInfo.BackupAndRestoreDate.Hour.ToString() : "0" + backupInfo.BackupAndRestoreDate.Hour.ToString())
                           + (backupInfo.BackupAndRestoreDate.Minute >= 10 ? backupInfo.BackupAndRestoreDate.Minute.ToString() : "0" + backupInfo.BackupAndRestoreDate.Minute.ToString())
                           + (backupInfo.BackupAndRestoreDate.Second >= 10 ? backupInfo.BackupAndRestoreDate.Second.ToString() : "0" + backupInfo.BackupAndRestoreDate.Second.ToString()) + "(" + backupInfo.DeviceDisplayName + ")";
                        // Only the working folder gets the "_tmp" suffix; destFolderPath keeps the
                        // plain name, and some builders receive both.
                        var tmpFolderName = folderName + "_tmp";
                        // Cuts at the last backslash only, so for a path without one LastIndexOf
                        // returns -1, Substring throws, and the catch turns that into a false
                        // result.
                        sourceDirectoryPath = filePath.Substring(0, filePath.LastIndexOf(@"\"));
                        // This is plain concatenation, not Path.Combine, so V5BackupDictoryPath
                        // needs its own trailing separator. Without one, the folder name is glued
                        // onto the last segment of the root.
                        destDirectoryPath = V5BackupDictoryPath + tmpFolderName;
                        // Final folder name without the suffix. It is passed to the builders that
                        // take it and is not created in this method.
                        var destFolderPath = V5BackupDictoryPath + folderName;
                        // Create backupinfo sub olders
                        if (!Directory.Exists(destDirectoryPath))
                        {
                            // CreateDirectory also creates missing parent folders. An existing
                            // working folder is reused along with whatever it already holds.
                            Directory.CreateDirectory(destDirectoryPath);
                        }
                       
                        foreach (var item in backupInfo.BackupAndRestores)
                        {
                            // Twelve module kinds pass this filter, including ApplicationRecord,
                            // which is converted here but left out of the category list that
                            // CreateGeneralInfo writes. Any other module kind is skipped.
                            if (item.BackupRestoreModule == BackupRestoreModule.AddressBook || item.BackupRestoreModule == BackupRestoreModule.Application
                                || item.BackupRestoreModule == BackupRestoreModule.ApplicationRecord || item.BackupRestoreModule == BackupRestoreModule.Books
                                || item.BackupRestoreModule == BackupRestoreModule.CallHistory || item.BackupRestoreModule == BackupRestoreModule.Media
                                || item.BackupRestoreModule == BackupRestoreModule.Note || item.BackupRestoreModule == BackupRestoreModule.Photo
                                || item.BackupRestoreModule == BackupRestoreModule.Ring || item.BackupRestoreModule == BackupRestoreModule.SMS
                                || item.BackupRestoreModule == BackupRestoreModule.Themes || item.BackupRestoreModule == BackupRestoreModule.WallPaper)
                            {
                                // The cases pass different sets of arguments: only some builders
                                // get destFolderPath or the whole backupInfo, and every builder
                                // gets its own item.
                                switch (item.BackupRestoreModule)
                                {
                                    case BackupRestoreModule.AddressBook:
                                        CreateAddressBook(sourceDirectoryPath, destDirectoryPath, destFolderPath, backupInfo, item);
                                        break;
                                    case BackupRestoreModule.Application:
                                        CreateApplication(sourceDirectoryPath, destDirectoryPath, backupInfo, item);
                                        break;
                                    case BackupRestoreModule.ApplicationRecord:
                                        CreateApplicationData(sourceDirectoryPath, destDirectoryPath, backupInfo, item);
                                        break;
                                    case BackupRestoreModule.Books:
                                        CreateBooks(sourceDirectoryPath, destDirectoryPath, destFolderPath, backupInfo, item);
                                        break;
                                    case BackupRestoreModule.CallHistory:
                                        CreateCallHistory(sourceDirectoryPath, destDirectoryPath, item);
                                        break;
                                    case BackupRestoreModule.Media:
                                        CreateMedia(sourceDirectoryPath, destDirectoryPath, item);
                                        break;
                                    case BackupRestoreModule.Note:
                                        CreateNote(sourceDirectoryPath, destDirectoryPath, backupInfo, item);
                                        break;
                                    case BackupRestoreModule.Photo:
                                        CreatePhoto(sourceDirectoryPath, destDirectoryPath, destFolderPath, backupInfo, item);
                                        break;
                                    case BackupRestoreModule.Ring:
                                        CreateRingtone(sourceDirectoryPath, destDirectoryPath, destFolderPath, item);
                                        break;
                                    case BackupRestoreModule.SMS:
                                        CreateSMS(sourceDirectoryPath, destDirectoryPath, item);
                                        break;
                                    case BackupRestoreModule.Themes:
                                        CreateThemes(sourceDirectoryPath, destDirectoryPath, backupInfo, item);
                                        break;
                                    case BackupRestoreModule.WallPaper:
                                        CreateWallPaper(sourceDirectoryPath, destDirectoryPath, destFolderPath, backupInfo, item);
                                        break;
                                }
                            }
                        }
                        // Runs after the loop, so backup.dat is written once every module has been
                        // handled and reflects the shared state the builders left behind.
                        CreateGeneralInfo(sourceDirectoryPath, destDirectoryPath, backupInfo);
                        res = true;
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions from parsing, folder creation, any builder or the summary all
                    // land here. Files already written to the working folder stay in place.
                    LogManager.LogError(ex);
                    res = false;
                }
            }
            return res;
        }

        /// <summary>
        /// Returns the UTF-8 byte count of str as text for the XML length attributes, and "0" for
        /// null or empty input or on any failure. "CN" gives "2", and a single CJK character gives
        /// "3" because it encodes to three bytes.
        /// </summary>
        private static string GetUTF8StringLength(string str)
        {
            try
            {
                if (!string.IsNullOrEmpty(str))
                {
                    return Encoding.UTF8.GetByteCount(str).ToString();
                }
            }
            catch
            {
            }
            return "0";
        }

        #region file copy

        /// <summary>
        /// Returns false when ext matches an entry of filterFileExtension regardless of case, and
        /// true otherwise, including for null or empty input. The leading dot is part of the match,
        /// so ".DB" is rejected while "db" and ".jpg" pass.
        /// </summary>
        private static bool CheckFileExtensionAvailable(string ext)
        {
            var res = true;
            if (!string.IsNullOrEmpty(ext))
            {
                foreach (var item in filterFileExtension)
                {
                    if (ext.ToLower() == item.ToLower())
                    {
                        res = false;
                        break;
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Copies in 1 MiB chunks. A missing source file is ignored without error. FileMode.Create
        /// truncates an existing destination. Errors while opening either file propagate to the
        /// caller, and so do errors during the copy loop, after the partial destination file is
        /// deleted.
        /// </summary>
        private static void FileCopyByStream(string sourceFileName, string destFileName)
        {
            if (File.Exists(sourceFileName))
            {
                using (var sourceStream = new FileStream(sourceFileName, FileMode.Open))
                {
                    using (var destStream = new FileStream(destFileName, FileMode.Create))
                    {
                        // The try covers only the reads and writes, so File.Delete runs only for a
                        // destination that this call has already created or truncated.
                        try
                        {
                            // The 1 MiB buffer is reused for every read, and each write covers
                            // only the bytesRead that the last read filled.
                            var buff = new byte[1048576];
                            var bytesRead = 0;
                            while (true)
                            {
                                // Read may return fewer bytes than requested before the end of the
                                // file; only a return of 0 ends the loop.
                                bytesRead = sourceStream.Read(buff, 0, buff.Length);
                                if (bytesRead <= 0)
                                {
                                    break;
                                }
                                destStream.Write(buff, 0, bytesRead);
                            }
                        }
                        catch
                        {
                            // The destination handle must be closed before File.Delete, which
                            // would otherwise fail on the still-open file. The outer using
                            // disposes the stream again, which has no further effect.
                            destStream.Dispose();
                            File.Delete(destFileName);
                            throw;
                        }
                    }
                }
            }
        }
        #endregion

        #region backupinfo
        /// <summary>
        /// Builds backup.dat in the working folder as a tree of typed fields. Each field is an item
        /// with index, type and data, and data carries a length attribute: 4 for INT, and the UTF-8
        /// byte count for STRING. The method also lowers the Books and Photo counts on the passed
        /// info by the tallies in modelAdjustCount.
        /// </summary>
        private static void CreateGeneralInfo(string sourceDirectoryPath, string destDirectoryPath, BackupRestoreInfo info)
        {
            var generalDoc = new XmlDocument();
            // The declaration names UTF-8, which matches the BOM-less UTF-8 encoding used for the
            // write at the end.
            var declaration = generalDoc.CreateXmlDeclaration("1.0", "UTF-8", string.Empty);
            generalDoc.AppendChild(declaration);
            var root = generalDoc.CreateElement("root");
            generalDoc.AppendChild(root);
            var version = generalDoc.CreateElement("version");
            version.InnerText = "1";
            root.AppendChild(version);

            // version and category are fixed texts. Only the data of the later items depends on
            // the input.
            var category = generalDoc.CreateElement("category");
            category.InnerText = "11";
            root.AppendChild(category);

            var backupitems = generalDoc.CreateElement("items");
            root.AppendChild(backupitems);//first backupitems

            // Top-level items are appended in the order of indexes 1, 14, 16, 2, 3, 4, 5, 6, 7, 8,
            // not sorted by index.
            var backupitem = generalDoc.CreateElement("item");//first backupitem property

            var index = generalDoc.CreateElement("index");
            index.InnerText = "1";
            backupitem.AppendChild(index);

            var type = generalDoc.CreateElement("type");
            type.InnerText = "INT";
            backupitem.AppendChild(type);

            var data = generalDoc.CreateElement("data");
            var datalength = generalDoc.CreateAttribute("length");
            datalength.Value = "4";
            data.Attributes.Append(datalength);
            // Index 1 holds 0 for an Android phone and 1 for any other phone category.
            data.InnerText = info.PhoneCategory == LibPhoneCategory.Android ? "0" : "1";
            backupitem.AppendChild(data);

            backupitems.AppendChild(backupitem);

            // Indexes 14, 16, 2, 3, 4 and 5 are all written as empty strings with length 0.
            backupitem = generalDoc.CreateElement("item");//second backupitem property

            index = generalDoc.CreateElement("index");
            index.InnerText = "14";
            backupitem.AppendChild(index);

            type = generalDoc.CreateElement("type");
            type.InnerText = "STRING";
            backupitem.AppendChild(type);

            data = generalDoc.CreateElement("data");
            datalength = generalDoc.CreateAttribute("length");
            datalength.Value = "0";
            data.Attributes.Append(datalength);
            data.InnerText = "";
            backupitem.AppendChild(data);

            backupitems.AppendChild(backupitem);

            backupitem = generalDoc.CreateElement("item");//third backupitem property

            index = generalDoc.CreateElement("index");
            index.InnerText = "16";
            backupitem.AppendChild(index);

            type = generalDoc.CreateElement("type");
            type.InnerText = "STRING";
            backupitem.AppendChild(type);

            data = generalDoc.CreateElement("data");
            datalength = generalDoc.CreateAttribute("length");
            datalength.Value = "0";
            data.Attributes.Append(datalength);
            data.InnerText = "";
            backupitem.AppendChild(data);

            backupitems.AppendChild(backupitem);

            backupitem = generalDoc.CreateElement("item");//fourth backupitem property

            index = generalDoc.CreateElement("index");
            index.InnerText = "2";
            backupitem.AppendChild(index);

            type = generalDoc.CreateElement("type");
            type.InnerText = "STRING";
            backupitem.AppendChild(type);

            data = generalDoc.CreateElement("data");
            datalength = generalDoc.CreateAttribute("length");
            datalength.Value = "0";
            data.Attributes.Append(datalength);
            data.InnerText = "";
            backupitem.AppendChild(data);

            backupitems.AppendChild(backupitem);

            backupitem = generalDoc.CreateElement("item");//fiveth backupitem property

            index = generalDoc.CreateElement("index");
            index.InnerText = "3";
            backupitem.AppendChild(index);

            type = generalDoc.CreateElement("type");
            type.InnerText = "STRING";
            backupitem.AppendChild(type);

            data = generalDoc.CreateElement("data");
            datalength = generalDoc.CreateAttribute("length");
            datalength.Value = "0";
            data.Attributes.Append(datalength);
            data.InnerText = "";
            backupitem.AppendChild(data);

            backupitems.AppendChild(backupitem);

            backupitem = generalDoc.CreateElement("item");//sixth backupitem property

            index = generalDoc.CreateElement("index");
            index.InnerText = "4";
            backupitem.AppendChild(index);

            type = generalDoc.CreateElement("type");
            type.InnerText = "STRING";
            backupitem.AppendChild(type);

            data = generalDoc.CreateElement("data");
            datalength = generalDoc.CreateAttribute("length");
            datalength.Value = "0";
            data.Attributes.Append(datalength);
            data.InnerText = "";
            backupitem.AppendChild(data);

            backupitems.AppendChild(backupitem);

            backupitem = generalDoc.CreateElement("item");//seventh backupitem property

            index = generalDoc.CreateElement("index");
            index.InnerText = "5";
            backupitem.AppendChild(index);

            type = generalDoc.CreateElement("type");
            type.InnerText = "STRING";
            backupitem.AppendChild(type);

            data = generalDoc.CreateElement("data");
            datalength = generalDoc.CreateAttribute("length");
            datalength.Value = "0";
            data.Attributes.Append(datalength);
            data.InnerText = "";
            backupitem.AppendChild(data);

            backupitems.AppendChild(backupitem);

            backupitem = generalDoc.CreateElement("item");//eigth backupitem property

            index = generalDoc.CreateElement("index");
            index.InnerText = "6";
            backupitem.AppendChild(index);

            type = generalDoc.CreateElement("type");
            type.InnerText = "STRING";
            backupitem.AppendChild(type);

            data = generalDoc.CreateElement("data");
            datalength = generalDoc.CreateAttribute("length");
            // The length is the UTF-8 byte count of the version text, so "5.0.1" gives 5 and an
            // empty Version gives 0.
            datalength.Value = GetUTF8StringLength(info.Version);
            data.Attributes.Append(datalength);
            data.InnerText = info.Version;
            backupitem.AppendChild(data);

            backupitems.AppendChild(backupitem);

            backupitem = generalDoc.CreateElement("item");//ninth backupitem property

            index = generalDoc.CreateElement("index");
            index.InnerText = "7";
            backupitem.AppendChild(index);

            type = generalDoc.CreateElement("type");
            type.InnerText = "STRING";
            backupitem.AppendChild(type);

            data = generalDoc.CreateElement("data");
            datalength = generalDoc.CreateAttribute("length");
            datalength.Value = "2";
            data.Attributes.Append(datalength);
            // This is a fixed two-byte string, so its length is the constant 2 instead of a
            // computed value.
            data.InnerText = "CN";
            backupitem.AppendChild(data);

            backupitems.AppendChild(backupitem);

            backupitem = generalDoc.CreateElement("item");//ninth backupitem property

            index = generalDoc.CreateElement("index");
            index.InnerText = "8";
            backupitem.AppendChild(index);

            type = generalDoc.CreateElement("type");
            // Index 8 is a LIST. In place of a data element it holds a nested items element, which
            // the loop below fills with one STRUCT per module.
            type.InnerText = "LIST";
            backupitem.AppendChild(type);

            var secondBackupitems = generalDoc.CreateElement("items");//second backupitems
            backupitem.AppendChild(secondBackupitems);
            //android classifies into address book,application,books,calllog,media,note,photo,ringtone,sms,themes,wallpaper

            foreach (var item in info.BackupAndRestores)
            {
                // This is Convert's filter without ApplicationRecord, so eleven module kinds can
                // appear here. A module kind that occurs twice in BackupAndRestores yields two
                // entries.
                if (item.BackupRestoreModule == BackupRestoreModule.AddressBook || item.BackupRestoreModule == BackupRestoreModule.Application
                    || item.BackupRestoreModule == BackupRestoreModule.Books
                    || item.BackupRestoreModule == BackupRestoreModule.CallHistory || item.BackupRestoreModule == BackupRestoreModule.Media
                    || item.BackupRestoreModule == BackupRestoreModule.Note || item.BackupRestoreModule == BackupRestoreModule.Photo
                    || item.BackupRestoreModule == BackupRestoreModule.Ring || item.BackupRestoreModule == BackupRestoreModule.SMS
                    || item.BackupRestoreModule == BackupRestoreModule.Themes || item.BackupRestoreModule == BackupRestoreModule.WallPaper)
                {
                    // Each STRUCT has index 9 and holds three fields: 10 is the category code, 11
                    // is the backup root path, and 15 is the item count.
                    var categoryItem = generalDoc.CreateElement("item");//ninth backupitem property

                    var categoryIndex = generalDoc.CreateElement("index");
                    categoryIndex.InnerText = "9";
                    categoryItem.AppendChild(categoryIndex);

                    var categoryType = generalDoc.CreateElement("type");
                    categoryType.InnerText = "STRUCT";
                    categoryItem.AppendChild(categoryType);

                    var backupitemlist = generalDoc.CreateElement("items");
                    //third backupitems

                    var field = generalDoc.CreateElement("item");//4-first backupitem property

                    var fieldIndex = generalDoc.CreateElement("index");
                    fieldIndex.InnerText = "10";
                    field.AppendChild(fieldIndex);

                    var fieldType = generalDoc.CreateElement("type");
                    fieldType.InnerText = "INT";
                    field.AppendChild(fieldType);

                    var fieldData = generalDoc.CreateElement("data");
                    var fieldLength = generalDoc.CreateAttribute("length");
                    fieldLength.Value = "4";
                    fieldData.Attributes.Append(fieldLength);
                    // Maps the module to its category code. The codes 51 and 24 are also the keys
                    // that modelAdjustCount is read with for Books and Photo.
                    if (item.BackupRestoreModule == BackupRestoreModule.AddressBook)
                    {
                        fieldData.InnerText = "11";
                    }
                    else if (item.BackupRestoreModule == BackupRestoreModule.Application)
                    {
                        fieldData.InnerText = "31";
                    }
                    else if (item.BackupRestoreModule == BackupRestoreModule.Books)
                    {
                        fieldData.InnerText = "51";
                        // Subtracts only when the result stays above zero: CountNum 10 with 3
                        // recorded gives 7, while 10 with 10 recorded keeps 10. The new value is
                        // written back to item, so the caller's info object also sees the reduced
                        // count.
                        if (modelAdjustCount.ContainsKey(51) && item.CountNum - modelAdjustCount[51] > 0)
                        {
                            item.CountNum = item.CountNum - modelAdjustCount[51];
                        }
                    }
                    else if (item.BackupRestoreModule == BackupRestoreModule.CallHistory)
                    {
                        fieldData.InnerText = "14";
                    }
                    else if (item.BackupRestoreModule == BackupRestoreModule.Media)
                    {
                        fieldData.InnerText = "21";
                    }
                    else if (item.BackupRestoreModule == BackupRestoreModule.Note)
                    {
                        fieldData.InnerText = "42";
                    }
                    else if (item.BackupRestoreModule == BackupRestoreModule.Photo)
                    {
                        fieldData.InnerText = "24";
                        // Same rule as for Books, with key 24: a count of 5 with 2 recorded
                        // becomes 3, and a count of 2 with 2 recorded stays 2.
                        if (modelAdjustCount.ContainsKey(24) && item.CountNum - modelAdjustCount[24] > 0)
                        {
                            item.CountNum = item.CountNum - modelAdjustCount[24];
                        }
                    }
                    else if (item.BackupRestoreModule == BackupRestoreModule.Ring)
                    {
                        fieldData.InnerText = "23";
                    }
                    else if (item.BackupRestoreModule == BackupRestoreModule.SMS)
                    {
                        fieldData.InnerText = "12";
                    }
                    else if (item.BackupRestoreModule == BackupRestoreModule.Themes)
                    {
                        fieldData.InnerText = "53";
                    }
                    else if (item.BackupRestoreModule == BackupRestoreModule.WallPaper)
                    {
                        fieldData.InnerText = "44";
                    }
                    field.AppendChild(fieldData);

                    backupitemlist.AppendChild(field);

                    field = generalDoc.CreateElement("item");//4-second backupitem property

                    fieldIndex = generalDoc.CreateElement("index");
                    fieldIndex.InnerText = "11";
                    field.AppendChild(fieldIndex);

                    fieldType = generalDoc.CreateElement("type");
                    fieldType.InnerText = "STRING";
                    field.AppendChild(fieldType);

                    fieldData = generalDoc.CreateElement("data");
                    fieldLength = generalDoc.CreateAttribute("length");
                    // Cuts destDirectoryPath at its last backslash, which drops the timestamped
                    // "_tmp" folder name. With a root of C:\Backups\ this yields C:\Backups, the
                    // same value for every STRUCT.
                    fieldLength.Value = GetUTF8StringLength(destDirectoryPath.Substring(0, destDirectoryPath.LastIndexOf(@"\")));
                    fieldData.Attributes.Append(fieldLength);
                    fieldData.InnerText = destDirectoryPath.Substring(0, destDirectoryPath.LastIndexOf(@"\"));
                    field.AppendChild(fieldData);

                    backupitemlist.AppendChild(field);

                    field = generalDoc.CreateElement("item");//4-third backupitem property

                    fieldIndex = generalDoc.CreateElement("index");
                    fieldIndex.InnerText = "15";
                    field.AppendChild(fieldIndex);

                    fieldType = generalDoc.CreateElement("type");
                    fieldType.InnerText = "INT";
                    field.AppendChild(fieldType);

                    fieldData = generalDoc.CreateElement("data");
                    fieldLength = generalDoc.CreateAttribute("length");
                    fieldLength.Value = "4";
                    fieldData.Attributes.Append(fieldLength);
                    // Read after the Books or Photo adjustment above, so the file carries the
                    // reduced count.
                    fieldData.InnerText = item.CountNum.ToString();
                    field.AppendChild(fieldData);

                    backupitemlist.AppendChild(field);

                    categoryItem.AppendChild(backupitemlist);

                    secondBackupitems.AppendChild(categoryItem);

                }
            }

            // The LIST item is attached to the top-level items only after all STRUCT entries have
            // been added to it.
            backupitems.AppendChild(backupitem);
            var fileName = Path.Combine(destDirectoryPath, "backup.dat");
            // Deleting first makes the append below start a fresh file instead of extending an
            // earlier backup.dat.
            if (File.Exists(fileName))
            {
                File.Delete(fileName);
            }
            // UTF8Encoding(false) writes no byte-order mark. InnerXml serializes the declaration
            // and the root element on one line without indentation.
            var utf8 = new UTF8Encoding(false);
            File.AppendAllText(fileName, generalDoc.InnerXml, utf8);
        }
        #endregion
    }
}
