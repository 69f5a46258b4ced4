/*
 * Turns an exported phone backup into a working folder of XML .dat packages plus copied media and
 * package files. The input is a main JSON file holding the backup time and phone number, with
 * optional contact, sms, callrecord, apk, camera and music JSON files beside it. Convert, the only
 * public method, parses each JSON file that exists into record objects, passes them to one Create
 * method per module, and stores each module's record count in a shared static dictionary.
 * CreateGeneralInfo runs last because it writes those counts into backup.dat. Every package uses
 * one item/index/type/data tree whose length attributes are UTF-8 byte counts.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using PriviZo.LCComm.Utils.NerusLog;
using System.Text;
using BackupInfoParse;
using BackupInfoParse.Helper;



namespace BackupInfoParse
{
    /// <summary>
    /// Every field and method here is static, so the dictionary and the two path fields below are
    /// shared by all callers and are overwritten by each Convert call. The nested Bucket, Photo and
    /// MusicInfo types are simple holders for data passed from Convert to the photo and music
    /// writers.
    /// </summary>
    public class BaiduBackupInfoConverter
    {
        static Dictionary<int, int> modelAdjustCount = new Dictionary<int, int>();
        /// <summary>
        /// Maps each module whose JSON file was found to its record count. Convert clears it at the
        /// start, adds at most one entry per module and hands it to CreateGeneralInfo. Because each
        /// module key is added only once after the Clear, the Add calls in Convert never meet a
        /// duplicate key. The music entry is the only count that is lowered after it is added.
        /// </summary>
        static Dictionary<BackupRestoreModule, int> dicModuleBackupCount = new Dictionary<BackupRestoreModule, int>();
        /// <summary>
        /// Working folder of the current conversion: the caller's base path, the time and phone
        /// folder name, and a _tmp suffix. Convert sets it before any Create method runs. The
        /// Create methods take a parameter with the same name, which hides this field inside them,
        /// so they write wherever the argument points.
        /// </summary>
        public static string destDirectoryPath = string.Empty;
        /// <summary>
        /// Folder holding the main JSON file, taken as everything before its last backslash. The
        /// module JSON files, the apk subfolder and the photo and music files are all read relative
        /// to this folder, by plain string concatenation.
        /// </summary>
        public static string sourceDirectoryPath = string.Empty;

        /// <summary>
        /// Returns true only when the main file exists and parses, at least one module JSON file is
        /// present, and every step through writing backup.dat succeeds; any exception is logged and
        /// turns into false. V5BackupDictoryPath is joined to the folder name by plain
        /// concatenation, so it must already end in a separator for the working folder to be
        /// created inside it rather than beside it with a merged name.
        /// </summary>
        public static bool Convert(string filePath, string V5BackupDictoryPath)
        {
            // Stays false when the path is null, empty or names no existing file, since the whole
            // body is then skipped and nothing is created.
            bool result = false;

            if (!string.IsNullOrEmpty(filePath) && File.Exists(filePath))
            {
                try
                {
                    // The counts are kept per conversion: a second Convert starts from none.
                    dicModuleBackupCount.Clear();
                    // Reads the whole main file at once. If the time or phone key is missing, the
                    // JObject indexer yields null and the ToString call below throws, which the
                    // catch turns into a false result.
                    string jsonContext = File.ReadAllText(filePath);
                    JObject jsonObj = JObject.Parse(jsonContext);

                    if (jsonObj != null)
                    {
                        // The time field is a Unix stamp in seconds or milliseconds. GetTime
                        // converts it to local time, and that single value both names the output
                        // folder and goes into BackupRestoreInfo for backup.dat.
                        DateTime bkTime = GetTime(jsonObj["time"].ToString());

                        // The phone value is pasted unchanged into the folder name, inside
                        // parentheses, so whatever characters it holds become part of the
                        // directory name.
                        string phoneNumber = jsonObj["phone"].ToString();

                        int yearTime = bkTime.Year;
                        int monthTime = bkTime.Month;
                        int dayTime = bkTime.Day;
                        int hourTime = bkTime.Hour;
                        int minuteTime = bkTime.Minute;
                        int secondTime = bkTime.Second;

                        // Builds the folder name from the four-digit year followed by month, day,
                        // hour, minute and second, each padded to two digits, so 5 becomes "05"
                        // and 12 stays "12". That gives fourteen digits, then the phone number in
                        // parentheses. Padding keeps names of the same length and sortable as
                        // text.
                        string folderName = yearTime.ToString()
                            + (monthTime >= 10 ? monthTime.ToString() : "0" + monthTime)
                            + (dayTime >= 10 ? dayTime.ToString() : "0" + dayTime)
                            + (hourTime >= 10 ? hourTime.ToString() : "0" + hourTime)
                            + (minuteTime >= 10 ? minuteTime.ToString() : "0" + minuteTime)
                            + (secondTime >= 10 ? secondTime.ToString() : "0" + secondTime) + "(" + phoneNumber + ")";

                        // Module data is written under this suffixed working folder, while the
                        // photo package records paths under the unsuffixed name kept in
                        // destDictoryPath.
                        string tmpDestDictoryPath = folderName + "_tmp";//工作目录为 time(phoneNumber)_tmp

                        // Cuts at the last backslash, so filePath must use Windows separators. A
                        // path without any backslash makes LastIndexOf return -1 and Substring
                        // throw, which ends the conversion with false.
                        BaiduBackupInfoConverter.sourceDirectoryPath = filePath.Substring(0, filePath.LastIndexOf("\\"));
                        // Working folder path is base path plus folder name plus _tmp. The static
                        // field is set here so that every later step of Convert, including the
                        // Create calls that receive it, uses the same location.
                        BaiduBackupInfoConverter.destDirectoryPath = V5BackupDictoryPath + tmpDestDictoryPath;
                        // Convert does not create this folder. It is passed on to
                        // CreateAddressBook and CreatePhoto, and CreatePhoto builds the picture
                        // paths it records in picture.dat from it.
                        string destDictoryPath = V5BackupDictoryPath + folderName;//最终目录为 time(phoneNumber)

                        // Creates the working folder, including any missing parent folders, before
                        // any module data is written. The Applications, picture, Music and Faces
                        // subfolders are created later by the code that fills them.
                        if (!Directory.Exists(destDirectoryPath))
                        {
                            Directory.CreateDirectory(destDirectoryPath);
                        }

                        #region phone

                        //对于某些百度备份被，它们的联系人备份可能是为空的，直接跳过之。
                        if (File.Exists(sourceDirectoryPath + "\\contact.json"))
                        {
                            // The contact file must hold a JSON array. Each element is expected to
                            // be an object with an integer contactId, a detail object with an
                            // optional fields array, and a basic object with a name.
                            string contactString = File.ReadAllText(sourceDirectoryPath + "\\contact.json");
                            JArray contactJArray = JArray.Parse(contactString);
                            // Records the raw array length as the contact count before any element
                            // is parsed, so the count includes every element regardless of
                            // content.
                            dicModuleBackupCount.Add(BackupRestoreModule.AddressBook, contactJArray.Count);
                            #region 需要给DevInfo里面赋值的

                            List<IContactPerson> listContactPerson = new List<IContactPerson>();
                            // Casting each array element to JObject throws if an element is not an
                            // object, which aborts the whole conversion rather than only skipping
                            // that contact.
                            foreach (JObject contact in contactJArray)
                            {
                                AndroidContact andoridContactPerson = new AndroidContact();
                                // contactId must be an integer string. It becomes both the
                                // contact's ID, written later as item 303, and the ContactId of
                                // its note.
                                int contactId = int.Parse(contact["contactId"].ToString());

                                JObject detail = contact["detail"] as JObject;
                                // A detail object without a fields array is allowed and gives a
                                // contact with no phones or emails. A contact without any detail
                                // object makes this indexer throw, because detail is then null.
                                JArray fields = detail["fields"] as JArray;
                                if (fields != null)
                                {
                                    foreach (JObject field in fields)
                                    {
                                        // Only fields whose type is exactly email or phone are
                                        // kept; fields of any other type are ignored. Each kept
                                        // field needs integer fid and type_code strings and a
                                        // value.
                                        if (field["type"].ToString() == "email")
                                        {
                                            //Email

                                            AndroidEmail andoridEmail = new AndroidEmail();
                                            andoridEmail.ID = int.Parse(field["fid"].ToString());
                                            // type_code is cast straight to the enum, so a number
                                            // with no matching enum member still converts. Such a
                                            // value matches no case in CreateAddressBook and keeps
                                            // the default email code 3 there.
                                            andoridEmail.Type = (AndroidEmailTypes)int.Parse(field["type_code"].ToString());
                                            andoridEmail.Value = field["value"].ToString();

                                            andoridContactPerson.Emails.Add(andoridEmail);
                                        }
                                        else if (field["type"].ToString() == "phone")
                                        {
                                            //phone

                                            AndroidPhone andoridPhone = new AndroidPhone();
                                            andoridPhone.ID = int.Parse(field["fid"].ToString());
                                            // Same direct cast as for email. In CreateAddressBook
                                            // a phone type with no matching case keeps the default
                                            // output code 2.
                                            andoridPhone.Type = (AndroidPhoneTypes)int.Parse(field["type_code"].ToString());
                                            andoridPhone.Number = field["value"].ToString();

                                            andoridContactPerson.Phones.Add(andoridPhone);
                                        }
                                    }
                                }

                                JToken basic = contact["basic"];
                                // The single name string fills the display, full and given names
                                // alike. Of these, CreateAddressBook reads FullName for item 321.
                                string name = basic["name"].ToString();

                                andoridContactPerson.ID = contactId;
                                andoridContactPerson.FormattedName = name;
                                andoridContactPerson.Name.DisplayName = name;
                                andoridContactPerson.Name.FullName = name;
                                andoridContactPerson.Name.GivenName = name;
                                andoridContactPerson.Note.ContactId = contactId;


                                listContactPerson.Add(andoridContactPerson);
                            }

                            // Writes contact.dat into the working folder. An empty contact array
                            // still appears as a module with count 0 in backup.dat, while
                            // CreateAddressBook writes no contact.dat for it.
                            CreateAddressBook(sourceDirectoryPath, destDirectoryPath, destDictoryPath, listContactPerson);
                            #endregion
                        }

                        #endregion

                        #region sms

                        if (File.Exists(sourceDirectoryPath + "\\sms.json"))
                        {
                            string smsJson = File.ReadAllText(sourceDirectoryPath + "\\sms.json");
                            // The SMS file must be a JSON array of objects, each with an integer
                            // id and type, a body, a Unix date stamp, an address and a read flag.
                            JArray smsJArray = JArray.Parse(smsJson);
                            dicModuleBackupCount.Add(BackupRestoreModule.SMS, smsJArray.Count);
                            #region 需要给DevInfo里面赋值的

                            List<SmsInfo> list_SmsInfo = new List<SmsInfo>();

                            foreach (JObject sms in smsJArray)
                            {
                                SmsInfo info = new SmsInfo();
                                // id must parse as an integer; a non-numeric id throws and fails
                                // the whole conversion, even though CreateSMS numbers messages on
                                // its own.
                                info.ID = int.Parse(sms["id"].ToString());
                                info.Context = sms["body"].ToString();
                                // GetTime accepts only 10- or 13-digit stamps. A stamp of any
                                // other length yields the epoch in local time instead of an error.
                                info.Date = GetTime(sms["date"].ToString());
                                info.Number = sms["address"].ToString();
                                // Only the exact string 1 counts as read; 0, true or any other
                                // text becomes unread.
                                info.Read = (sms["read"].ToString() == "1" ? true : false);
                                // The raw type integer is kept here and only mapped to output
                                // codes in CreateSMS.
                                info.Type = int.Parse(sms["type"].ToString());
                                list_SmsInfo.Add(info);

                            }

                            // Writes sms.dat. With an empty array nothing is written, but the
                            // module still counts with zero in backup.dat.
                            CreateSMS(sourceDirectoryPath, destDirectoryPath, list_SmsInfo);
                            #endregion
                        }

                        #endregion

                        #region call Log

                        if (File.Exists(sourceDirectoryPath + "\\callrecord.json"))
                        {
                            string callLogJson = File.ReadAllText(sourceDirectoryPath + "\\callrecord.json");
                            // The call record file must be a JSON array of objects with number,
                            // date, duration, new and type values.
                            JArray callLogJArray = JArray.Parse(callLogJson);
                            dicModuleBackupCount.Add(BackupRestoreModule.CallHistory, callLogJArray.Count);
                            #region 需要给DevInfo里面赋值的

                            List<CallInfo> listCallInfo = new List<CallInfo>();

                            foreach (JObject call in callLogJArray)
                            {
                                CallInfo info = new CallInfo();
                                info.Number = call["number"].ToString();
                                info.StartTime = GetTime(call["date"].ToString());
                                // duration is a seconds value that may have a fraction, parsed
                                // with the current culture's number format. CreateCallHistory
                                // truncates it back to whole seconds.
                                info.Duration = TimeSpan.FromSeconds(double.Parse(call["duration"].ToString()));

                                // Unknown stays when new is neither 0 nor 1, or when type is
                                // neither in nor out; CreateCallHistory writes that case as code
                                // 0.
                                info.CallType = CallType.Unknown;

                                // new equal to 0 gives an accepted call and new equal to 1 a
                                // missed one, with type in or out choosing the direction. For
                                // example new=1 with type=out yields OUT_MISSED. A non-integer new
                                // makes int.Parse throw and fails the conversion.
                                if (int.Parse(call["new"].ToString()) == 0)
                                {
                                    if (call["type"].ToString() == "in")
                                    {
                                        info.CallType = CallType.IN_ACCEPT;
                                    }
                                    else if (call["type"].ToString() == "out")
                                    {
                                        info.CallType = CallType.OUT_ACCEPT;
                                    }
                                }
                                else if (int.Parse(call["new"].ToString()) == 1)
                                {
                                    if (call["type"].ToString() == "in")
                                    {
                                        info.CallType = CallType.IN_MISSED;
                                    }
                                    else if (call["type"].ToString() == "out")
                                    {
                                        info.CallType = CallType.OUT_MISSED;
                                    }
                                }


                                listCallInfo.Add(info);

                            }

                            // Writes call.dat from the collected calls, in the order they appeared
                            // in the JSON array.
                            CreateCallHistory(sourceDirectoryPath, destDirectoryPath, listCallInfo);
                            #endregion
                        }

                        #endregion

                        #region applicaation

                        if (File.Exists(sourceDirectoryPath + "\\apk.json"))
                        {
                            string appJson = File.ReadAllText(sourceDirectoryPath + "\\apk.json");
                            JArray appJArray = JArray.Parse(appJson);
                            // The recorded application count is the array length, not the number
                            // of apk files that are later found and copied.
                            dicModuleBackupCount.Add(BackupRestoreModule.Application, appJArray.Count);
                            #region 需要给DevInfo里面赋值的

                            List<PackageInfo> listDataPackagInfo = new List<PackageInfo>();

                            // Package files are read from the apk subfolder of the source folder
                            // and copied into an Applications folder under the working folder.
                            // That folder is created up front, even if no copy later succeeds.
                            string localapkSource = Path.Combine(sourceDirectoryPath, "apk");
                            string apkPath = Path.Combine(destDirectoryPath, "Applications");

                            if (!Directory.Exists(apkPath))
                            {
                                Directory.CreateDirectory(apkPath);
                            }

                            foreach (JObject app in appJArray)
                            {
                                PackageInfo packageInfo = new PackageInfo();
                                packageInfo.Name = app["package"].ToString();
                                packageInfo.Version = app["version_name"].ToString();

                                string apkFile = String.Empty;
                                // Keeps only the part of localpath after its last forward slash as
                                // the file name, so "/backup/apk/demo.apk" gives "demo.apk". A
                                // value without any slash is used whole, since LastIndexOf returns
                                // -1 and the cut starts at 0.
                                apkFile = app["localpath"].ToString().Substring(app["localpath"].ToString().LastIndexOf("/") + 1);
                                // The package entry records this path relative to the working
                                // folder, which is where the copy below is placed.
                                packageInfo.Path = @"Applications\" + apkFile;

                                string sourceFileName = String.Empty;
                                string destFileName = String.Empty;

                                // Both source and destination use the bare file name, so two
                                // entries with the same file name copy to the same destination and
                                // the later copy replaces the earlier one.
                                sourceFileName = Path.Combine(localapkSource, apkFile);
                                destFileName = Path.Combine(apkPath, apkFile);

                                // The copy happens only when the source exists and both resolved
                                // paths stay inside their folders. A file name carrying ..\
                                // segments therefore resolves outside and the entry is skipped
                                // instead of being read or written elsewhere.
                                if (File.Exists(sourceFileName)
                                    && IsPathInside(localapkSource, sourceFileName)
                                    && IsPathInside(apkPath, destFileName))
                                {
                                    // Only packages whose copy completed are listed in app.dat. A
                                    // stream error during copying is reported as false and
                                    // skipped, but an error while opening either file throws out
                                    // to Convert's catch.
                                    if (FileCopyByStream(sourceFileName, destFileName))
                                    {
                                        listDataPackagInfo.Add(packageInfo);
                                    }
                                }


                            }
                            // Writes app.dat from the packages that were copied; when none were,
                            // CreateApplication writes nothing.
                            CreateApplication(sourceDirectoryPath, destDirectoryPath, listDataPackagInfo);
                            #endregion

                        }

                        #endregion

                        #region camera

                        if (File.Exists(sourceDirectoryPath + "\\camera.json"))
                        {

                            string cameraJson = File.ReadAllText(sourceDirectoryPath + "\\camera.json");
                            JArray cameraJArray = JArray.Parse(cameraJson);
                            // The photo count is the array length; photos later skipped in
                            // CreatePhoto by path checks or failed copies are still included in
                            // it.
                            dicModuleBackupCount.Add(BackupRestoreModule.Photo, cameraJArray.Count);
                            #region 需要给DevInfo里面赋值的

                            // Groups photos into buckets keyed by the device folder that holds
                            // them, so all photos from one folder share one bucket and one entry
                            // in picture.dat.
                            Dictionary<string, Bucket> dicBuckets = new Dictionary<string, Bucket>();

                            foreach (JObject photo in cameraJArray)
                            {
                                Bucket bucket = new Bucket();
                                // The bucket path is the device path up to, but not including, the
                                // last slash, and the name is that path's last segment.
                                // "/sdcard/DCIM/Camera/a.jpg" gives path "/sdcard/DCIM/Camera" and
                                // name "Camera". A device path with no slash makes Substring
                                // throw.
                                bucket.Path = photo["path"].ToString().Substring(0, photo["path"].ToString().LastIndexOf("/"));
                                bucket.Name = bucket.Path.Substring(bucket.Path.LastIndexOf("/") + 1);

                                Photo p = new Photo();
                                p.DevicePath = photo["path"].ToString();
                                // localpath is relative to the source folder with forward slashes.
                                // The slashes are turned into backslashes and the result appended
                                // straight onto the source folder, so the value has to begin with
                                // a slash to form a proper path.
                                p.LocalPath = sourceDirectoryPath + photo["localpath"].ToString().Replace("/", "\\");

                                // The Bucket built above is kept only for the first photo of a
                                // folder. Later photos from the same folder join the stored bucket
                                // and the new Bucket object is dropped.
                                if (dicBuckets.ContainsKey(bucket.Path))
                                {
                                    dicBuckets[bucket.Path].Photos.Add(p);
                                }
                                else
                                {

                                    bucket.Photos.Add(p);
                                    dicBuckets.Add(bucket.Path, bucket);
                                }

                            }
                            // Writes picture.dat and copies the photos. It also receives the final
                            // folder path, because each photo entry records its copy under that
                            // folder rather than under the working folder.
                            CreatePhoto(sourceDirectoryPath, destDirectoryPath, destDictoryPath, dicBuckets);
                            #endregion

                        }

                        #endregion

                        #region music

                        if (File.Exists(sourceDirectoryPath + "\\music.json"))
                        {

                            string musicJson = File.ReadAllText(sourceDirectoryPath + "\\music.json");
                            JArray musicJArray = JArray.Parse(musicJson);
                            // The music count starts at the array length and is lowered below for
                            // every entry whose local file is missing.
                            dicModuleBackupCount.Add(BackupRestoreModule.Media, musicJArray.Count);
                            #region 需要给DevInfo里面赋值的

                            List<MusicInfo> listMusicInfo = new List<MusicInfo>();

                            foreach (JObject music in musicJArray)
                            {
                                MusicInfo musicInfo = new MusicInfo();
                                musicInfo.DevicePath = music["path"].ToString();
                                // localpath stays relative with forward slashes here; CreateMusic
                                // joins it to the source folder again when copying.
                                musicInfo.LocalPath = music["localpath"].ToString();
                                // size and id are kept as the raw JSON text and later written
                                // unchanged as the INT64 and INT items of music.dat.
                                musicInfo.MusicSize = music["size"].ToString();
                                musicInfo.MusicID = music["id"].ToString();

                                // Entries whose file is absent under the source folder are dropped
                                // and the count is lowered. For example, five entries with two
                                // missing files leave a count of three and three listed tracks.
                                if (!File.Exists(sourceDirectoryPath + musicInfo.LocalPath.Replace("/", "\\")))
                                {
                                    dicModuleBackupCount[BackupRestoreModule.Media] = (dicModuleBackupCount[BackupRestoreModule.Media] - 1);

                                }
                                else
                                {

                                    listMusicInfo.Add(musicInfo);
                                }

                            }
                            // CreateMusic may still skip tracks that fail its path checks or its
                            // copy, without lowering the count again.
                            CreateMusic(sourceDirectoryPath, destDirectoryPath, listMusicInfo);
                            #endregion
                        }

                        #endregion

                        // When none of the six module files exists, no backup.dat is written and
                        // the call fails. The working folder created above is left in place.
                        if (dicModuleBackupCount.Count == 0)
                            return false;

                        // BackupRestoreInfo is built from the whole main JSON object and the
                        // parsed time. CreateGeneralInfo reads its PhoneCategory and Version.
                        BackupRestoreInfo backupRestore = new BackupRestoreInfo(jsonObj, bkTime);
                        // Must run after every module block, since it writes the finished count
                        // dictionary into backup.dat.
                        CreateGeneralInfo(sourceDirectoryPath, destDirectoryPath, backupRestore, dicModuleBackupCount);

                        // result becomes true only here, after backup.dat has been written without
                        // an exception.
                        result = true;

                    }
                }
                catch (Exception ex)
                {
                    // Any failure in parsing, file access or XML writing lands here. Files and
                    // folders written before the failure stay in the working folder.
                    LogManager.LogError(ex);
                    result = false;
                }
            }
            return result;
        }

        /// <summary>
        /// 将Unix时间戳转换为DateTime类型时间
        /// </summary>
        /// <param name="timeStamp">double 型数字</param>
        /// <returns>DateTime</returns>
        private static DateTime GetTime(string timeStamp)
        {
            // Starts from the Unix epoch converted into local time, so adding the stamp's span
            // yields local time directly without any further conversion.
            DateTime dtStart = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
            long lTime = 0;

            // A 10-character stamp is seconds. Appending seven zeros turns it into 100-nanosecond
            // ticks, so "1000000000" becomes 10^16 ticks, which is 1000000000 seconds after the
            // epoch.
            if (timeStamp.Length == 10)
            {
                lTime = long.Parse(timeStamp + "0000000");
            }
            else if (timeStamp.Length == 13)
            {
                // A 13-character stamp is milliseconds, and four zeros turn it into ticks.
                // "1000000000123" becomes 10000000001230000 ticks, that is 1000000000.123 seconds.
                lTime = long.Parse(timeStamp + "0000");
            }


            // Any other length leaves the tick count at 0, so the local epoch itself is returned.
            // A stamp of a matching length but with non-digit characters makes long.Parse throw
            // instead.
            TimeSpan toNow = new TimeSpan(lTime);
            return dtStart.Add(toNow);
        }

        /// <summary>
        /// 获取一个字符串的UTF8编码的的字节数
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        private static string GetUTF8StringLength(string str)
        {
            try
            {
                if (!string.IsNullOrEmpty(str))
                {
                    // Returns the UTF-8 byte count as text, not the character count, because the
                    // length attributes give data sizes in bytes. "CN" gives "2", while a
                    // two-character Chinese word gives "6", since each such character takes three
                    // bytes.
                    return System.Text.Encoding.UTF8.GetByteCount(str).ToString();
                }
            }
            catch
            {
            }
            // Null and empty strings give "0", and any exception from the count is swallowed into
            // "0" as well.
            return "0";


        }

        private static bool IsPathInside(string baseDirectory, string path)
        {
            // Resolves the base against the current directory when it is relative, collapsing any
            // .. segments, so both sides are compared as full absolute paths.
            string fullBase = Path.GetFullPath(baseDirectory);
            // Without the trailing separator, a base of C:\apk would also match C:\apk2\x.apk.
            // With it, only paths under C:\apk\ pass, and the base folder itself does not count as
            // inside.
            if (!fullBase.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                fullBase += Path.DirectorySeparatorChar;
            }
            // The comparison ignores case, in line with how Windows compares file paths.
            return Path.GetFullPath(path).StartsWith(fullBase, StringComparison.OrdinalIgnoreCase);
        }

        private static bool FileCopyByStream(string sourceFileName, string destFileName)
        {
            // Returns false at once when the source is absent, without creating or touching the
            // destination.
            if (System.IO.File.Exists(sourceFileName))
            {
                // Opening either stream happens outside the try, so a missing destination folder
                // or a locked file makes this method throw rather than return false.
                // FileMode.Create truncates any existing destination file.
                using (System.IO.FileStream fsRead = new System.IO.FileStream(sourceFileName, System.IO.FileMode.Open))
                {
                    using (System.IO.FileStream fsWrite = new System.IO.FileStream(destFileName, System.IO.FileMode.Create))
                    {
                        try
                        {
                            // Copies in 1 MiB chunks, so large media files are never held in
                            // memory whole.
                            byte[] Buffer = new byte[1024 * 1024];
                            while (true)
                            {
                                //if success read any data,the readLogth>0, other readLoath =0
                                int readLength = fsRead.Read(Buffer, 0, Buffer.Length);
                                // Read returns 0 only at the end of the file, which ends the loop;
                                // a short read in the middle just writes fewer bytes.
                                if (readLength <= 0)
                                {
                                    break;
                                }
                                fsWrite.Write(Buffer, 0, readLength);
                            }
                        }
                        catch
                        {
                            // On a read or write error the destination stream is closed first so
                            // the partial file can be deleted, and the method reports failure.
                            fsWrite.Dispose();
                            File.Delete(destFileName);
                            return false;
                        }
                    }
                }
            }
            else
            {
                return false;
            }
            // Reached only after the whole source has been written, or when the source exists and
            // copying finished.
            return true;
        }

        /// <summary>
        /// 用于创建一个通用信息包
        /// </summary>
        /// <param name="sourceDirectoryPath"></param>
        /// <param name="destDirectoryPath"></param>
        /// <param name="info"></param>
        /// <param name="_dicModuleBackupCount"></param>
        private static void CreateGeneralInfo(string sourceDirectoryPath, string destDirectoryPath, BackupRestoreInfo info, Dictionary<BackupRestoreModule, int> _dicModuleBackupCount)
        {

            // Builds backup.dat, the summary package: a root with version 1 and category 11, fixed
            // header items, and one list item describing each module that Convert found.
            XmlDocument xmlDoc = new XmlDocument();

            // The declaration names UTF-8, matching the encoding used for the file write at the
            // end of the method.
            XmlDeclaration xmldecl = xmlDoc.CreateXmlDeclaration("1.0", "UTF-8", String.Empty);
            xmlDoc.AppendChild(xmldecl);

            XmlElement xmlRoot = xmlDoc.CreateElement("root");
            xmlDoc.AppendChild(xmlRoot);

            #region root

            // Version 1 and category 11 match the root header of contact.dat, sms.dat, call.dat
            // and music.dat; app.dat and picture.dat use their own categories.
            XmlElement versionElem = xmlDoc.CreateElement("version");
            versionElem.InnerText = "1";
            xmlRoot.AppendChild(versionElem);

            XmlElement categoryElem = xmlDoc.CreateElement("category");
            categoryElem.InnerText = "11";
            xmlRoot.AppendChild(categoryElem);

            XmlElement itemsElem = xmlDoc.CreateElement("items");
            xmlRoot.AppendChild(itemsElem);

            #endregion

            #region item-1
            // Item index 1 is a 4-byte INT: 0 when the backup came from an Android phone, 1 for
            // any other phone category.
            XmlElement itemElem = xmlDoc.CreateElement("item");

            XmlElement indexElem = xmlDoc.CreateElement("index");
            indexElem.InnerText = "1";
            itemElem.AppendChild(indexElem);

            XmlElement typeElem = xmlDoc.CreateElement("type");
            typeElem.InnerText = "INT";
            itemElem.AppendChild(typeElem);

            XmlElement dataElem = xmlDoc.CreateElement("data");

            // Length attributes give the data size in bytes: 4 for INT, 8 for INT64, 1 for BOOL,
            // and the UTF-8 byte count for STRING values.
            XmlAttribute lengthElem = xmlDoc.CreateAttribute("length");
            lengthElem.Value = "4";
            dataElem.Attributes.Append(lengthElem);

            dataElem.InnerText = ((info.PhoneCategory == LibPhoneCategory.Android) ? "0" : "1");
            itemElem.AppendChild(dataElem);


            itemsElem.AppendChild(itemElem);
            #endregion

            #region item-2

            // Items 14, 16, 2, 3, 4 and 5 follow, in that order, each as an empty STRING with
            // length 0.
            itemElem = xmlDoc.CreateElement("item");

            indexElem = xmlDoc.CreateElement("index");
            indexElem.InnerText = "14";
            itemElem.AppendChild(indexElem);

            typeElem = xmlDoc.CreateElement("type");
            typeElem.InnerText = @"STRING";
            itemElem.AppendChild(typeElem);

            dataElem = xmlDoc.CreateElement("data");

            lengthElem = xmlDoc.CreateAttribute("length");
            lengthElem.Value = "0";
            dataElem.Attributes.Append(lengthElem);

            dataElem.InnerText = "";
            itemElem.AppendChild(dataElem);


            itemsElem.AppendChild(itemElem);
            #endregion

            #region item-3

            itemElem = xmlDoc.CreateElement("item");

            indexElem = xmlDoc.CreateElement("index");
            indexElem.InnerText = "16";
            itemElem.AppendChild(indexElem);

            typeElem = xmlDoc.CreateElement("type");
            typeElem.InnerText = "STRING";
            itemElem.AppendChild(typeElem);

            dataElem = xmlDoc.CreateElement("data");

            lengthElem = xmlDoc.CreateAttribute("length");
            lengthElem.Value = "0";
            dataElem.Attributes.Append(lengthElem);

            dataElem.InnerText = "";
            itemElem.AppendChild(dataElem);


            itemsElem.AppendChild(itemElem);
            #endregion

            #region item-4

            itemElem = xmlDoc.CreateElement("item");

            indexElem = xmlDoc.CreateElement("index");
            indexElem.InnerText = "2";
            itemElem.AppendChild(indexElem);

            typeElem = xmlDoc.CreateElement("type");
            typeElem.InnerText = "STRING";
            itemElem.AppendChild(typeElem);

            dataElem = xmlDoc.CreateElement("data");

            lengthElem = xmlDoc.CreateAttribute("length");
            lengthElem.Value = "0";
            dataElem.Attributes.Append(lengthElem);

            dataElem.InnerText = "";
            itemElem.AppendChild(dataElem);


            itemsElem.AppendChild(itemElem);
            #endregion

            #region item-5

            itemElem = xmlDoc.CreateElement("item");

            indexElem = xmlDoc.CreateElement("index");
            indexElem.InnerText = "3";
            itemElem.AppendChild(indexElem);

            typeElem = xmlDoc.CreateElement("type");
            typeElem.InnerText = "STRING";
            itemElem.AppendChild(typeElem);

            dataElem = xmlDoc.CreateElement("data");

            lengthElem = xmlDoc.CreateAttribute("length");
            lengthElem.Value = "0";
            dataElem.Attributes.Append(lengthElem);

            dataElem.InnerText = "";
            itemElem.AppendChild(dataElem);


            itemsElem.AppendChild(itemElem);
            #endregion

            #region item-6

            itemElem = xmlDoc.CreateElement("item");

            indexElem = xmlDoc.CreateElement("index");
            indexElem.InnerText = "4";
            itemElem.AppendChild(indexElem);

            typeElem = xmlDoc.CreateElement("type");
            typeElem.InnerText = "STRING";
            itemElem.AppendChild(typeElem);

            dataElem = xmlDoc.CreateElement("data");

            lengthElem = xmlDoc.CreateAttribute("length");
            lengthElem.Value = "0";
            dataElem.Attributes.Append(lengthElem);

            dataElem.InnerText = "";
            itemElem.AppendChild(dataElem);


            itemsElem.AppendChild(itemElem);
            #endregion

            #region item-7

            itemElem = xmlDoc.CreateElement("item");

            indexElem = xmlDoc.CreateElement("index");
            indexElem.InnerText = "5";
            itemElem.AppendChild(indexElem);

            typeElem = xmlDoc.CreateElement("type");
            typeElem.InnerText = "STRING";
            itemElem.AppendChild(typeElem);

            dataElem = xmlDoc.CreateElement("data");

            lengthElem = xmlDoc.CreateAttribute("length");
            lengthElem.Value = "0";
            dataElem.Attributes.Append(lengthElem);

            dataElem.InnerText = "";
            itemElem.AppendChild(dataElem);


            itemsElem.AppendChild(itemElem);
            #endregion

            #region item-8

            itemElem = xmlDoc.CreateElement("item");

            indexElem = xmlDoc.CreateElement("index");
            indexElem.InnerText = "6";
            itemElem.AppendChild(indexElem);

            typeElem = xmlDoc.CreateElement("type");
            typeElem.InnerText = "STRING";
            itemElem.AppendChild(typeElem);

            dataElem = xmlDoc.CreateElement("data");

            lengthElem = xmlDoc.CreateAttribute("length");
            // Item index 6 carries the version text from BackupRestoreInfo; its length is the
            // UTF-8 byte count, or 0 when the version is null or empty.
            lengthElem.Value = GetUTF8StringLength(info.Version);
            dataElem.Attributes.Append(lengthElem);

            dataElem.InnerText = info.Version;
            itemElem.AppendChild(dataElem);


            itemsElem.AppendChild(itemElem);
            #endregion

            #region item-9

            itemElem = xmlDoc.CreateElement("item");

            indexElem = xmlDoc.CreateElement("index");
            indexElem.InnerText = "7";
            itemElem.AppendChild(indexElem);

            typeElem = xmlDoc.CreateElement("type");
            typeElem.InnerText = "STRING";
            itemElem.AppendChild(typeElem);

            dataElem = xmlDoc.CreateElement("data");

            lengthElem = xmlDoc.CreateAttribute("length");
            lengthElem.Value = "2";
            dataElem.Attributes.Append(lengthElem);

            // Item index 7 is the fixed two-byte text CN.
            dataElem.InnerText = "CN";
            itemElem.AppendChild(dataElem);


            itemsElem.AppendChild(itemElem);
            #endregion

            #region item-10

            // Item index 8 is a LIST holding one STRUCT (index 9) per module. Each STRUCT holds
            // the module code (index 10), the folder that contains the working folder (index 11)
            // and the record count (index 15).
            itemElem = xmlDoc.CreateElement("item");

            indexElem = xmlDoc.CreateElement("index");
            indexElem.InnerText = "8";
            itemElem.AppendChild(indexElem);

            typeElem = xmlDoc.CreateElement("type");
            typeElem.InnerText = "LIST";
            itemElem.AppendChild(typeElem);

            XmlElement itemsElem_2 = xmlDoc.CreateElement("items");

            itemElem.AppendChild(itemsElem_2);

            #region item
            // Modules outside the seven listed produce no entry. Ring is listed, but Convert never
            // adds it, so at most six module entries appear.
            foreach (KeyValuePair<BackupRestoreModule, int> keyValueItem in _dicModuleBackupCount)
            {
                if (keyValueItem.Key == BackupRestoreModule.AddressBook
                    || keyValueItem.Key == BackupRestoreModule.Application
                    || keyValueItem.Key == BackupRestoreModule.CallHistory
                    || keyValueItem.Key == BackupRestoreModule.Media
                    || keyValueItem.Key == BackupRestoreModule.Photo
                    || keyValueItem.Key == BackupRestoreModule.Ring
                    || keyValueItem.Key == BackupRestoreModule.SMS)
                {

                    // Each module STRUCT gets freshly created elements with the _3 and _4
                    // suffixes, so no node is shared between entries.
                    XmlElement item_3 = xmlDoc.CreateElement("item");

                    XmlElement index_3 = xmlDoc.CreateElement("index");
                    index_3.InnerText = "9";
                    item_3.AppendChild(index_3);

                    XmlElement type_3 = xmlDoc.CreateElement("type");
                    type_3.InnerText = @"STRUCT";
                    item_3.AppendChild(type_3);

                    XmlElement items_3 = xmlDoc.CreateElement("items");

                    XmlElement item_4 = xmlDoc.CreateElement("item");

                    XmlElement index_4 = xmlDoc.CreateElement("index");
                    index_4.InnerText = "10";
                    item_4.AppendChild(index_4);

                    XmlElement type_4 = xmlDoc.CreateElement("type");
                    type_4.InnerText = "INT";
                    item_4.AppendChild(type_4);

                    XmlElement data_4 = xmlDoc.CreateElement("data");

                    XmlAttribute length_4 = xmlDoc.CreateAttribute("length");
                    length_4.Value = "4";
                    data_4.Attributes.Append(length_4);

                    // Module codes written: address book 11, SMS 12, call history 14, media 21,
                    // ring 23, photo 24, application 31. The application and photo codes equal the
                    // category values written in app.dat and picture.dat.
                    if (keyValueItem.Key == BackupRestoreModule.AddressBook)
                    {

                        data_4.InnerText = "11";
                    }

                    else if (keyValueItem.Key == BackupRestoreModule.Application)
                    {

                        data_4.InnerText = "31";
                    }
                    else if (keyValueItem.Key == BackupRestoreModule.CallHistory)
                    {

                        data_4.InnerText = "14";
                    }
                    else if (keyValueItem.Key == BackupRestoreModule.Media)
                    {

                        data_4.InnerText = "21";
                    }
                    else if (keyValueItem.Key == BackupRestoreModule.Photo)
                    {

                        data_4.InnerText = "24";
                    }
                    else if (keyValueItem.Key == BackupRestoreModule.Ring)
                    {

                        data_4.InnerText = "23";
                    }
                    else if (keyValueItem.Key == BackupRestoreModule.SMS)
                    {

                        data_4.InnerText = "12";
                    }

                    item_4.AppendChild(data_4);

                    items_3.AppendChild(item_4);

                    item_4 = xmlDoc.CreateElement("item");

                    index_4 = xmlDoc.CreateElement("index");
                    index_4.InnerText = "11";
                    item_4.AppendChild(index_4);

                    type_4 = xmlDoc.CreateElement("type");
                    type_4.InnerText = @"STRING";
                    item_4.AppendChild(type_4);

                    data_4 = xmlDoc.CreateElement("data");

                    length_4 = xmlDoc.CreateAttribute("length");
                    // Cuts the working folder path at its last backslash, giving the folder that
                    // holds it. With a base of D:\Backups\ the working folder is D:\Backups\
                    // followed by its name, and this value is D:\Backups.
                    length_4.Value = GetUTF8StringLength(destDirectoryPath.Substring(0, destDirectoryPath.LastIndexOf("\\")));
                    data_4.Attributes.Append(length_4);

                    data_4.InnerText = destDirectoryPath.Substring(0, destDirectoryPath.LastIndexOf("\\"));
                    item_4.AppendChild(data_4);

                    items_3.AppendChild(item_4);

                    item_4 = xmlDoc.CreateElement("item");

                    index_4 = xmlDoc.CreateElement("index");
                    index_4.InnerText = "15";
                    item_4.AppendChild(index_4);

                    type_4 = xmlDoc.CreateElement("type");
                    type_4.InnerText = "INT";
                    item_4.AppendChild(type_4);

                    data_4 = xmlDoc.CreateElement("data");

                    length_4 = xmlDoc.CreateAttribute("length");
                    length_4.Value = "4";
                    data_4.Attributes.Append(length_4);

                    // The count comes straight from the dictionary, so it is the JSON array length
                    // for every module except music, whose count was lowered for missing files.
                    data_4.InnerText = keyValueItem.Value.ToString();
                    item_4.AppendChild(data_4);

                    items_3.AppendChild(item_4);

                    item_3.AppendChild(items_3);

                    itemsElem_2.AppendChild(item_3);

                }
            }

            #endregion

            // Appended after item index 7, so the module list is the last child of the root items.
            itemsElem.AppendChild(itemElem);
            #endregion

            #region backup.dat

            string isDatPath = Path.Combine(destDirectoryPath, "backup.dat");

            //先删除该文件，如果存在的话
            if (File.Exists(isDatPath))
            {
                File.Delete(isDatPath);
            }

            UTF8Encoding isDatUTF8 = new UTF8Encoding(false);
            // Deleting any old file first makes this append act as an overwrite.
            // UTF8Encoding(false) writes no byte order mark, and InnerXml emits the declaration
            // and the whole tree on one line without indentation.
            System.IO.File.AppendAllText(isDatPath, xmlDoc.InnerXml, isDatUTF8);

            #endregion
        }

        /// <summary>
        /// 标准化通讯录数据包
        /// </summary>
        /// <param name="sourceDirectoryPath"></param>
        /// <param name="destDirectoryPath"></param>
        /// <param name="targetDirectoryPath"></param>
        /// <param name="persons"></param>
        static void CreateAddressBook(string sourceDirectoryPath, string destDirectoryPath, string targetDirectoryPath, List<IContactPerson> persons)
        {
            // Writes contact.dat only when there is at least one contact; a null or empty list
            // leaves no file at all.
            if (persons != null && persons.Count > 0)
            {
                #region 通讯录

                // The tree is root, items, then one STRUCT item 102. Its items hold fixed header
                // fields 103 to 106, an empty LIST 201, and the LIST 301 with one STRUCT 302 per
                // contact.
                XmlDocument xmlDoc = new XmlDocument();

                XmlDeclaration xmldecl = xmlDoc.CreateXmlDeclaration("1.0", "UTF-8", String.Empty);
                xmlDoc.AppendChild(xmldecl);

                XmlElement xmlRoot = xmlDoc.CreateElement("root");
                xmlDoc.AppendChild(xmlRoot);

                #region root

                XmlElement versionElem = xmlDoc.CreateElement("version");
                versionElem.InnerText = "1";
                xmlRoot.AppendChild(versionElem);

                XmlElement categoryElem = xmlDoc.CreateElement("category");
                categoryElem.InnerText = "11";
                xmlRoot.AppendChild(categoryElem);

                XmlElement itemsElem = xmlDoc.CreateElement("items");
                xmlRoot.AppendChild(itemsElem);
                #endregion

                #region item - 1
                XmlElement itemElem_1 = xmlDoc.CreateElement("item");

                XmlElement indexElem_1 = xmlDoc.CreateElement("index");
                indexElem_1.InnerText = "102";
                itemElem_1.AppendChild(indexElem_1);

                XmlElement typeElem_1 = xmlDoc.CreateElement("type");
                typeElem_1.InnerText = @"STRUCT";
                itemElem_1.AppendChild(typeElem_1);

#region items_1

                XmlElement itemsElem_1 = xmlDoc.CreateElement("items");
                itemElem_1.AppendChild(itemsElem_1);

#region

                // Items 103 and 104 are empty strings, and 105 and 106 are the fixed booleans true
                // and false, one byte each.
                XmlElement item_1 = xmlDoc.CreateElement("item");

                XmlElement index_1 = xmlDoc.CreateElement("index");
                index_1.InnerText = "103";
                item_1.AppendChild(index_1);

                XmlElement type_1 = xmlDoc.CreateElement("type");
                type_1.InnerText = @"STRING";
                item_1.AppendChild(type_1);

                XmlElement data_1 = xmlDoc.CreateElement("data");

                XmlAttribute length_1 = xmlDoc.CreateAttribute("length");
                length_1.Value = "0";
                data_1.Attributes.Append(length_1);

                data_1.InnerText = "";
                item_1.AppendChild(data_1);

                itemsElem_1.AppendChild(item_1);
#endregion

#region

                item_1 = xmlDoc.CreateElement("item");

                index_1 = xmlDoc.CreateElement("index");
                index_1.InnerText = "104";
                item_1.AppendChild(index_1);

                type_1 = xmlDoc.CreateElement("type");
                type_1.InnerText = @"STRING";
                item_1.AppendChild(type_1);

                data_1 = xmlDoc.CreateElement("data");

                length_1 = xmlDoc.CreateAttribute("length");
                length_1.Value = "0";
                data_1.Attributes.Append(length_1);

                data_1.InnerText = "";
                item_1.AppendChild(data_1);

                itemsElem_1.AppendChild(item_1);
#endregion

#region

                item_1 = xmlDoc.CreateElement("item");

                index_1 = xmlDoc.CreateElement("index");
                index_1.InnerText = "105";
                item_1.AppendChild(index_1);

                type_1 = xmlDoc.CreateElement("type");
                type_1.InnerText = @"BOOL";
                item_1.AppendChild(type_1);

                data_1 = xmlDoc.CreateElement("data");

                length_1 = xmlDoc.CreateAttribute("length");
                length_1.Value = "1";
                data_1.Attributes.Append(length_1);

                data_1.InnerText = "true";
                item_1.AppendChild(data_1);

                itemsElem_1.AppendChild(item_1);
#endregion

#region

                item_1 = xmlDoc.CreateElement("item");

                index_1 = xmlDoc.CreateElement("index");
                index_1.InnerText = "106";
                item_1.AppendChild(index_1);

                type_1 = xmlDoc.CreateElement("type");
                type_1.InnerText = @"BOOL";
                item_1.AppendChild(type_1);

                data_1 = xmlDoc.CreateElement("data");

                length_1 = xmlDoc.CreateAttribute("length");
                length_1.Value = "1";
                data_1.Attributes.Append(length_1);

                data_1.InnerText = "false";
                item_1.AppendChild(data_1);

                itemsElem_1.AppendChild(item_1);
#endregion

#region

                // Item 201 is written as a LIST with no children.
                item_1 = xmlDoc.CreateElement("item");

                index_1 = xmlDoc.CreateElement("index");
                index_1.InnerText = "201";
                item_1.AppendChild(index_1);

                type_1 = xmlDoc.CreateElement("type");
                type_1.InnerText = @"LIST";
                item_1.AppendChild(type_1);

                XmlElement items_1 = xmlDoc.CreateElement("items");
                item_1.AppendChild(items_1);

                itemsElem_1.AppendChild(item_1);
#endregion

#region

                item_1 = xmlDoc.CreateElement("item");

                index_1 = xmlDoc.CreateElement("index");
                index_1.InnerText = "301";
                item_1.AppendChild(index_1);

                type_1 = xmlDoc.CreateElement("type");
                type_1.InnerText = @"LIST";
                item_1.AppendChild(type_1);

                // The contact list's items node is filled inside the loop and attached to item 301
                // only after it, near the end of the method.
                XmlElement items_2 = xmlDoc.CreateElement("items");

                #region contacts
                //开始当前联系人
                foreach (IContactPerson contact in persons)
                {
#region one contact

                    // Each contact is a STRUCT 302 whose items node is attached to the list at
                    // once, so the fields below are appended to itemsContact_1 while it is already
                    // in the tree; their order here is their order in the file.
                    XmlElement itemContact_1 = xmlDoc.CreateElement("item");

                    XmlElement indexContact_1 = xmlDoc.CreateElement("index");
                    indexContact_1.InnerText = "302";
                    itemContact_1.AppendChild(indexContact_1);

                    XmlElement typeContact_1 = xmlDoc.CreateElement("type");
                    typeContact_1.InnerText = @"STRUCT";
                    itemContact_1.AppendChild(typeContact_1);

                    XmlElement itemsContact_1 = xmlDoc.CreateElement("items");
                    itemContact_1.AppendChild(itemsContact_1);

                    items_2.AppendChild(itemContact_1);
#endregion

#region

                    // Item 303 carries the contact ID in a 4-byte data element.
                    XmlElement item_2 = xmlDoc.CreateElement("item");

                    XmlElement index_2 = xmlDoc.CreateElement("index");
                    index_2.InnerText = "303";
                    item_2.AppendChild(index_2);

                    XmlElement type_2 = xmlDoc.CreateElement("type");
                    type_2.InnerText = @"STRUCT";
                    item_2.AppendChild(type_2);

                    XmlElement data_2 = xmlDoc.CreateElement("data");

                    XmlAttribute length_2 = xmlDoc.CreateAttribute("length");
                    length_2.Value = "4";
                    data_2.Attributes.Append(length_2);

                    // The ID is written as decimal text; for contacts built by Convert it is the
                    // parsed contactId.
                    data_2.InnerText = contact.ID.ToString();
                    item_2.AppendChild(data_2);

                    itemsContact_1.AppendChild(item_2);
#endregion

#region

                    item_2 = xmlDoc.CreateElement("item");

                    index_2 = xmlDoc.CreateElement("index");
                    index_2.InnerText = "304";
                    item_2.AppendChild(index_2);

                    type_2 = xmlDoc.CreateElement("type");
                    type_2.InnerText = @"STRING";
                    item_2.AppendChild(type_2);

                    data_2 = xmlDoc.CreateElement("data");

                    length_2 = xmlDoc.CreateAttribute("length");
                    // Item 304 holds the note text, or an empty string when the contact has no
                    // note object.
                    string desc = (contact.Note != null ? contact.Note.Note : string.Empty);
                    length_2.Value = GetUTF8StringLength(desc);
                    data_2.Attributes.Append(length_2);

                    data_2.InnerText = desc;
                    item_2.AppendChild(data_2);

                    itemsContact_1.AppendChild(item_2);
#endregion

#region

                    item_2 = xmlDoc.CreateElement("item");

                    index_2 = xmlDoc.CreateElement("index");
                    index_2.InnerText = "305";
                    item_2.AppendChild(index_2);

                    type_2 = xmlDoc.CreateElement("type");
                    type_2.InnerText = @"STRING";
                    item_2.AppendChild(type_2);

                    data_2 = xmlDoc.CreateElement("data");

                    length_2 = xmlDoc.CreateAttribute("length");
                    // Department (305), job title (307), the phonetic name parts (325 to 327) and
                    // the nickname (329) are read only from IOSContactPerson instances; any other
                    // contact gets empty strings for them.
                    string department = string.Empty;
                    if(contact is IOSContactPerson)
                        department = (contact as IOSContactPerson).Department;
                    length_2.Value = GetUTF8StringLength(department);
                    data_2.Attributes.Append(length_2);

                    data_2.InnerText = department;
                    item_2.AppendChild(data_2);

                    itemsContact_1.AppendChild(item_2);
#endregion

#region

                    // Item 306 is always an empty string with length 0.
                    item_2 = xmlDoc.CreateElement("item");

                    index_2 = xmlDoc.CreateElement("index");
                    index_2.InnerText = "306";
                    item_2.AppendChild(index_2);

                    type_2 = xmlDoc.CreateElement("type");
                    type_2.InnerText = @"STRING";
                    item_2.AppendChild(type_2);

                    data_2 = xmlDoc.CreateElement("data");

                    length_2 = xmlDoc.CreateAttribute("length");
                    length_2.Value = "0";
                    data_2.Attributes.Append(length_2);

                    data_2.InnerText = "";
                    item_2.AppendChild(data_2);

                    itemsContact_1.AppendChild(item_2);
#endregion

#region

                    item_2 = xmlDoc.CreateElement("item");

                    index_2 = xmlDoc.CreateElement("index");
                    index_2.InnerText = "307";
                    item_2.AppendChild(index_2);

                    type_2 = xmlDoc.CreateElement("type");
                    type_2.InnerText = @"STRING";
                    item_2.AppendChild(type_2);

                    data_2 = xmlDoc.CreateElement("data");

                    length_2 = xmlDoc.CreateAttribute("length");
                    string jobTitle = string.Empty;
                    if (contact is IOSContactPerson)
                        jobTitle = (contact as IOSContactPerson).JobTitle;
                    length_2.Value = GetUTF8StringLength(jobTitle);
                    data_2.Attributes.Append(length_2);

                    data_2.InnerText = jobTitle;
                    item_2.AppendChild(data_2);

                    itemsContact_1.AppendChild(item_2);
#endregion

#region

                    item_2 = xmlDoc.CreateElement("item");

                    index_2 = xmlDoc.CreateElement("index");
                    index_2.InnerText = "308";
                    item_2.AppendChild(index_2);

                    type_2 = xmlDoc.CreateElement("type");
                    type_2.InnerText = @"BOOL";
                    item_2.AppendChild(type_2);

                    data_2 = xmlDoc.CreateElement("data");

                    length_2 = xmlDoc.CreateAttribute("length");
                    length_2.Value = "1";
                    data_2.Attributes.Append(length_2);

                    // Item 308 is the starred flag as lowercase true or false, unlike sms.dat,
                    // which writes its read flag with a leading capital.
                    data_2.InnerText = contact.Starred.ToString().ToLower();
                    item_2.AppendChild(data_2);

                    itemsContact_1.AppendChild(item_2);
#endregion

#region

                    item_2 = xmlDoc.CreateElement("item");

                    index_2 = xmlDoc.CreateElement("index");
                    index_2.InnerText = "309";
                    item_2.AppendChild(index_2);

                    type_2 = xmlDoc.CreateElement("type");
                    type_2.InnerText = @"STRING";
                    item_2.AppendChild(type_2);

                    data_2 = xmlDoc.CreateElement("data");

                    length_2 = xmlDoc.CreateAttribute("length");


                    // Item 309 is the file name of the contact's saved photo, or an empty string
                    // when there is no photo data.
                    string photoPath = string.Empty;
                    if (contact.Photo != null && contact.Photo.Data != null)
                    {
                        // The Faces folder under the working folder is created only when the first
                        // contact with photo data appears.
                        string destPhotoPath = Path.Combine(destDirectoryPath, "Faces");
                        if (!Directory.Exists(destPhotoPath))
                        {
                            Directory.CreateDirectory(destPhotoPath);
                        }

                        // A fresh GUID in braces plus .jpg keeps every saved face image name
                        // unique. Only this bare name, not the Faces folder, is written into item
                        // 309.
                        photoPath = "{" + Guid.NewGuid() + "}" + ".jpg";
                        contact.Photo.Data.Save(Path.Combine(destPhotoPath, photoPath));

                    }

                    // The length is 0 when no photo was saved, because photoPath then stays empty.
                    length_2.Value = GetUTF8StringLength(photoPath);
                    data_2.Attributes.Append(length_2);

                    data_2.InnerText = photoPath;
                    item_2.AppendChild(data_2);

                    itemsContact_1.AppendChild(item_2);
#endregion

#region

                    item_2 = xmlDoc.CreateElement("item");

                    index_2 = xmlDoc.CreateElement("index");
                    index_2.InnerText = "311";
                    item_2.AppendChild(index_2);

                    type_2 = xmlDoc.CreateElement("type");
                    type_2.InnerText = @"LIST";
                    item_2.AppendChild(type_2);

                    // Item 311 is a LIST of the contact's group IDs, one 4-byte INT 312 for each
                    // key of the Groups dictionary.
                    XmlElement cItems_1 = xmlDoc.CreateElement("items");
                    item_2.AppendChild(cItems_1);
#region contact on list

                    // Contacts without groups still get the 311 item, with an empty list.
                    if (contact.Groups != null && contact.Groups.Count > 0)
                    {

                        // item_2 is reused for each group entry, so after this loop it no longer
                        // refers to the 311 item.
                        foreach (int key in contact.Groups.Keys)
                        {
                            item_2 = xmlDoc.CreateElement("item");

                            index_2 = xmlDoc.CreateElement("index");
                            index_2.InnerText = "312";
                            item_2.AppendChild(index_2);

                            type_2 = xmlDoc.CreateElement("type");
                            type_2.InnerText = @"INT";
                            item_2.AppendChild(type_2);

                            data_2 = xmlDoc.CreateElement("data");

                            length_2 = xmlDoc.CreateAttribute("length");
                            length_2.Value = "4";
                            data_2.Attributes.Append(length_2);

                            data_2.InnerText = key.ToString();
                            item_2.AppendChild(data_2);

                            cItems_1.AppendChild(item_2);
                        }

                    }
#endregion
                    // cItems_1.ParentNode recovers the 311 item, because item_2 may have been
                    // reassigned inside the group loop. Item 313 below relies on the same step.
                    itemsContact_1.AppendChild(cItems_1.ParentNode);
#endregion

#region
                    item_2 = xmlDoc.CreateElement("item");

                    index_2 = xmlDoc.CreateElement("index");
                    index_2.InnerText = "313";
                    item_2.AppendChild(index_2);

                    type_2 = xmlDoc.CreateElement("type");
                    type_2.InnerText = @"LIST";
                    item_2.AppendChild(type_2);

                    // Item 313 lists the group names, one STRING 314 each, walking the keys in the
                    // same order as 311.
                    XmlElement cItems_2 = xmlDoc.CreateElement("items");
                    item_2.AppendChild(cItems_2);

                    #region group name list
                    if (contact.Groups != null && contact.Groups.Count > 0)
                    {

                        foreach (int key in contact.Groups.Keys)
                        {
                            // Looks up each group object by the same key, so the names in 313 line
                            // up one to one with the IDs written in 311.
                            IContactGroup contactGroup = contact.Groups[key];
                            item_2 = xmlDoc.CreateElement("item");

                            index_2 = xmlDoc.CreateElement("index");
                            index_2.InnerText = "314";
                            item_2.AppendChild(index_2);

                            type_2 = xmlDoc.CreateElement("type");
                            type_2.InnerText = @"STRING";
                            item_2.AppendChild(type_2);

                            data_2 = xmlDoc.CreateElement("data");

                            length_2 = xmlDoc.CreateAttribute("length");
                            length_2.Value = GetUTF8StringLength(contactGroup.Name);
                            data_2.Attributes.Append(length_2);

                            data_2.InnerText = contactGroup.Name;
                            item_2.AppendChild(data_2);

                            cItems_2.AppendChild(item_2);
                        }

                    }
#endregion
                    
                    itemsContact_1.AppendChild(cItems_2.ParentNode);
#endregion

#region
                    // Item 320 is a STRUCT of name parts 321 to 331; it is attached to the contact
                    // before its parts are added.
                    item_2 = xmlDoc.CreateElement("item");
                    itemsContact_1.AppendChild(item_2);

                    index_2 = xmlDoc.CreateElement("index");
                    index_2.InnerText = "320";
                    item_2.AppendChild(index_2);

                    type_2 = xmlDoc.CreateElement("type");
                    type_2.InnerText = @"STRUCT";
                    item_2.AppendChild(type_2);

                    // The name parts go into dataItems_2, the items node of the 320 STRUCT, not
                    // into the contact's own items.
                    XmlElement dataItems_2 = xmlDoc.CreateElement("items");
                    item_2.AppendChild(dataItems_2);

#region item_3

                    item_2 = xmlDoc.CreateElement("item");

                    index_2 = xmlDoc.CreateElement("index");
                    index_2.InnerText = "321";
                    item_2.AppendChild(index_2);

                    type_2 = xmlDoc.CreateElement("type");
                    type_2.InnerText = @"STRING";
                    item_2.AppendChild(type_2);

                    data_2 = xmlDoc.CreateElement("data");

                    length_2 = xmlDoc.CreateAttribute("length");

                    // Full, last, first and middle name each fall back to an empty string when the
                    // Name object is missing or the value is empty.
                    string fullName = string.Empty;
                    if (contact.Name != null && !string.IsNullOrEmpty(contact.Name.FullName))
                        fullName = contact.Name.FullName;
                    length_2.Value = GetUTF8StringLength(fullName);
                    data_2.Attributes.Append(length_2);

                    data_2.InnerText = fullName;
                    item_2.AppendChild(data_2);

                    dataItems_2.AppendChild(item_2);
#endregion

#region item_4

                    item_2 = xmlDoc.CreateElement("item");

                    index_2 = xmlDoc.CreateElement("index");
                    index_2.InnerText = "322";
                    item_2.AppendChild(index_2);

                    type_2 = xmlDoc.CreateElement("type");
                    type_2.InnerText = @"STRING";
                    item_2.AppendChild(type_2);

                    data_2 = xmlDoc.CreateElement("data");

                    length_2 = xmlDoc.CreateAttribute("length");

                    string lastName = string.Empty;
                    if (contact.Name != null && !string.IsNullOrEmpty(contact.Name.LastName))
                        lastName = contact.Name.LastName;
                    length_2.Value = GetUTF8StringLength(lastName);
                    data_2.Attributes.Append(length_2);

                    data_2.InnerText = lastName;
                    item_2.AppendChild(data_2);

                    dataItems_2.AppendChild(item_2);
#endregion

#region item_5

                    item_2 = xmlDoc.CreateElement("item");

                    index_2 = xmlDoc.CreateElement("index");
                    index_2.InnerText = "323";
                    item_2.AppendChild(index_2);

                    type_2 = xmlDoc.CreateElement("type");
                    type_2.InnerText = @"STRING";
                    item_2.AppendChild(type_2);

                    data_2 = xmlDoc.CreateElement("data");

                    length_2 = xmlDoc.CreateAttribute("length");

                    string firstName = string.Empty;
                    if (contact.Name != null && !string.IsNullOrEmpty(contact.Name.FirstName))
                        firstName = contact.Name.FirstName;
                    length_2.Value = GetUTF8StringLength(firstName);
                    data_2.Attributes.Append(length_2);

                    data_2.InnerText = firstName;
                    item_2.AppendChild(data_2);

                    dataItems_2.AppendChild(item_2);
#endregion

#region item_6

                    item_2 = xmlDoc.CreateElement("item");

                    index_2 = xmlDoc.CreateElement("index");
                    index_2.InnerText = "324";
                    item_2.AppendChild(index_2);

                    type_2 = xmlDoc.CreateElement("type");
                    type_2.InnerText = @"STRING";
                    item_2.AppendChild(type_2);

                    data_2 = xmlDoc.CreateElement("data");

                    length_2 = xmlDoc.CreateAttribute("length");

                    string middleName = string.Empty;
                    if (contact.Name != null && !string.IsNullOrEmpty(contact.Name.MiddleName))
                        middleName = contact.Name.MiddleName;
                    length_2.Value = GetUTF8StringLength(middleName);
                    data_2.Attributes.Append(length_2);

                    data_2.InnerText = middleName;
                    item_2.AppendChild(data_2);

                    dataItems_2.AppendChild(item_2);
#endregion

#region item_7

                    item_2 = xmlDoc.CreateElement("item");

                    index_2 = xmlDoc.CreateElement("index");
                    index_2.InnerText = "325";
                    item_2.AppendChild(index_2);

                    type_2 = xmlDoc.CreateElement("type");
                    type_2.InnerText = @"STRING";
                    item_2.AppendChild(type_2);

                    data_2 = xmlDoc.CreateElement("data");

                    length_2 = xmlDoc.CreateAttribute("length");

                    string firstPhonetic = string.Empty;
                    if(contact is IOSContactPerson)
                        firstPhonetic = (contact as IOSContactPerson).FirstPhonetic;
                    length_2.Value = GetUTF8StringLength(firstPhonetic);
                    data_2.Attributes.Append(length_2);

                    data_2.InnerText = firstPhonetic;
                    item_2.AppendChild(data_2);

                    dataItems_2.AppendChild(item_2);
#endregion

#region item_8

                    item_2 = xmlDoc.CreateElement("item");

                    index_2 = xmlDoc.CreateElement("index");
                    index_2.InnerText = "326";
                    item_2.AppendChild(index_2);

                    type_2 = xmlDoc.CreateElement("type");
                    type_2.InnerText = @"STRING";
                    item_2.AppendChild(type_2);

                    data_2 = xmlDoc.CreateElement("data");

                    length_2 = xmlDoc.CreateAttribute("length");

                    string middlePhonetic = string.Empty;
                    if (contact is IOSContactPerson)
                        middlePhonetic = (contact as IOSContactPerson).MiddlePhonetic;
                    length_2.Value = GetUTF8StringLength(middlePhonetic);
                    data_2.Attributes.Append(length_2);

                    data_2.InnerText = middlePhonetic;
                    item_2.AppendChild(data_2);

                    dataItems_2.AppendChild(item_2);
#endregion

#region item_9

                    item_2 = xmlDoc.CreateElement("item");

                    index_2 = xmlDoc.CreateElement("index");
                    index_2.InnerText = "327";
                    item_2.AppendChild(index_2);

                    type_2 = xmlDoc.CreateElement("type");
                    type_2.InnerText = @"STRING";
                    item_2.AppendChild(type_2);

                    data_2 = xmlDoc.CreateElement("data");

                    length_2 = xmlDoc.CreateAttribute("length");

                    string lastPhonetic = string.Empty;
                    if (contact is IOSContactPerson)
                        lastPhonetic = (contact as IOSContactPerson).LastPhonetic;
                    length_2.Value = GetUTF8StringLength(lastPhonetic);
                    data_2.Attributes.Append(length_2);

                    data_2.InnerText = lastPhonetic;
                    item_2.AppendChild(data_2);

                    dataItems_2.AppendChild(item_2);
#endregion

#region item_10

                    item_2 = xmlDoc.CreateElement("item");

                    index_2 = xmlDoc.CreateElement("index");
                    index_2.InnerText = "328";
                    item_2.AppendChild(index_2);

                    type_2 = xmlDoc.CreateElement("type");
                    type_2.InnerText = @"INT";
                    item_2.AppendChild(type_2);

                    data_2 = xmlDoc.CreateElement("data");

                    length_2 = xmlDoc.CreateAttribute("length");
                    length_2.Value = "4";
                    data_2.Attributes.Append(length_2);

                    // Item 328 is always the INT 0.
                    data_2.InnerText = "0";
                    item_2.AppendChild(data_2);

                    dataItems_2.AppendChild(item_2);
#endregion

#region item_11

                    item_2 = xmlDoc.CreateElement("item");

                    index_2 = xmlDoc.CreateElement("index");
                    index_2.InnerText = "329";
                    item_2.AppendChild(index_2);

                    type_2 = xmlDoc.CreateElement("type");
                    type_2.InnerText = "STRING";
                    item_2.AppendChild(type_2);

                    data_2 = xmlDoc.CreateElement("data");

                    length_2 = xmlDoc.CreateAttribute("length");
                    // The nickname is read from an IOSContactPerson only, and only when its
                    // NickName object is present; otherwise it stays empty.
                    String nickName = string.Empty;
                    if(contact is IOSContactPerson && (contact as IOSContactPerson).NickName != null)
                        nickName = (contact as IOSContactPerson).NickName.Name;
                    length_2.Value = GetUTF8StringLength(nickName);
                    data_2.Attributes.Append(length_2);

                    data_2.InnerText = nickName;
                    item_2.AppendChild(data_2);

                    dataItems_2.AppendChild(item_2);
#endregion

#region item_12

                    item_2 = xmlDoc.CreateElement("item");

                    index_2 = xmlDoc.CreateElement("index");
                    index_2.InnerText = "330";
                    item_2.AppendChild(index_2);

                    type_2 = xmlDoc.CreateElement("type");
                    type_2.InnerText = @"STRING";
                    item_2.AppendChild(type_2);

                    data_2 = xmlDoc.CreateElement("data");

                    length_2 = xmlDoc.CreateAttribute("length");
                    // Honorific prefix and suffix are copied as they are whenever Name exists, so
                    // a null value gives a length of 0.
                    String honorificPerfix = string.Empty;
                    if (contact.Name != null)
                        honorificPerfix = contact.Name.HonorificPerfix;
                    length_2.Value = GetUTF8StringLength(honorificPerfix);
                    data_2.Attributes.Append(length_2);

                    data_2.InnerText = honorificPerfix;
                    item_2.AppendChild(data_2);

                    dataItems_2.AppendChild(item_2);
#endregion

#region item_13

                    item_2 = xmlDoc.CreateElement("item");

                    index_2 = xmlDoc.CreateElement("index");
                    index_2.InnerText = "331";
                    item_2.AppendChild(index_2);

                    type_2 = xmlDoc.CreateElement("type");
                    type_2.InnerText = @"STRING";
                    item_2.AppendChild(type_2);

                    data_2 = xmlDoc.CreateElement("data");

                    length_2 = xmlDoc.CreateAttribute("length");
                    String honorificSuffix = string.Empty;
                    if (contact.Name != null)
                        honorificSuffix = contact.Name.HonorificSuffix;
                    length_2.Value = GetUTF8StringLength(honorificSuffix);
                    data_2.Attributes.Append(length_2);

                    data_2.InnerText = honorificSuffix;
                    item_2.AppendChild(data_2);

                    dataItems_2.AppendChild(item_2);
#endregion
#endregion

#region
                    // Item 341 is the LIST of phone numbers. Each phone is a STRUCT 342 holding
                    // type code 343, label 344, number 345 and key 340, in that order.
                    item_2 = xmlDoc.CreateElement("item");
                    itemsContact_1.AppendChild(item_2);

                    index_2 = xmlDoc.CreateElement("index");
                    index_2.InnerText = "341";
                    item_2.AppendChild(index_2);

                    type_2 = xmlDoc.CreateElement("type");
                    type_2.InnerText = @"LIST";
                    item_2.AppendChild(type_2);

                    XmlElement phoneItem = xmlDoc.CreateElement("items");
                    item_2.AppendChild(phoneItem);

                    #region phone
                    // These phone element variables are declared outside the loop and replaced for
                    // each number, so each STRUCT still gets its own nodes.
                    XmlElement pItem = null;
                    XmlElement pIndex = null;
                    XmlElement pType = null;
                    XmlElement pItems = null;

                    // A contact without phones still gets the 341 item, with an empty list.
                    if (contact.Phones != null && contact.Phones.Count > 0)
                    {
                        foreach (IPhoneNumber phone in contact.Phones)
                        {
                            pItem = xmlDoc.CreateElement("item");
                            phoneItem.AppendChild(pItem);

                            pIndex = xmlDoc.CreateElement("index");
                            pIndex.InnerText = "342";
                            pItem.AppendChild(pIndex);

                            pType = xmlDoc.CreateElement("type");
                            pType.InnerText = @"STRUCT";
                            pItem.AppendChild(pType);

                            pItems = xmlDoc.CreateElement("items");
                            pItem.AppendChild(pItems);

                            //item
                            item_2 = xmlDoc.CreateElement("item");

                            index_2 = xmlDoc.CreateElement("index");
                            index_2.InnerText = "343";
                            item_2.AppendChild(index_2);

                            type_2 = xmlDoc.CreateElement("type");
                            type_2.InnerText = @"INT";
                            item_2.AppendChild(type_2);

                            data_2 = xmlDoc.CreateElement("data");

                            length_2 = xmlDoc.CreateAttribute("length");

                            // 2 is the fallback output code, kept for Android phone types that
                            // match no case here.
                            int code = 2;
                            // Android phone types map as custom 0, home 1, mobile 2, work 3, work
                            // fax 4, home fax 5, pager 6, other 7. iOS types reuse these numbers
                            // and add iPhone 8, main 9 and other fax 10.
                            if (phone is AndroidPhone)
                            {
                                switch ((phone as AndroidPhone).Type)
                                {
                                    case AndroidPhoneTypes.CustomTel:
                                        code = 0;
                                        break;
                                    case AndroidPhoneTypes.HomeTel:
                                        code = 1;
                                        break;
                                    case AndroidPhoneTypes.MobileTel:
                                        code = 2;
                                        break;
                                    case AndroidPhoneTypes.WorkTel:
                                        code = 3;
                                        break;
                                    case AndroidPhoneTypes.WorkFax:
                                        code = 4;
                                        break;
                                    case AndroidPhoneTypes.HomeFax:
                                        code = 5;
                                        break;
                                    case AndroidPhoneTypes.Pager:
                                        code = 6;
                                        break;
                                    case AndroidPhoneTypes.OtherTel:
                                        code = 7;
                                        break;

                                }
                            }
                            else
                            {
                                // Any phone that is not an AndroidPhone is read as an IOSPhone, so
                                // the list must hold only these two kinds.
                                switch ((phone as IOSPhone).PhoneType)
                                {
                                    case IOSPhoneType.Mobile:
                                        code = 2;
                                        break;
                                    case IOSPhoneType.iPhone:
                                        code = 8;
                                        break;
                                    case IOSPhoneType.Home:
                                        code = 1;
                                        break;
                                    case IOSPhoneType.Work:
                                        code = 3;
                                        break;
                                    case IOSPhoneType.Main:
                                        code = 9;
                                        break;
                                    case IOSPhoneType.HomeFAX:
                                        code = 5;
                                        break;
                                    case IOSPhoneType.WorkFAX:
                                        code = 4;
                                        break;
                                    case IOSPhoneType.Pager:
                                        code = 6;
                                        break;
                                    case IOSPhoneType.Other:
                                        code = 7;
                                        break;
                                    case IOSPhoneType.OtherFAX:
                                        code = 10;
                                        break;
                                    case IOSPhoneType.Custom:
                                        code = 0;
                                        break;
                                }
                            }

                            length_2.Value = "4";
                            data_2.Attributes.Append(length_2);

                            data_2.InnerText = code.ToString();
                            item_2.AppendChild(data_2);

                            pItems.AppendChild(item_2);


                            //item
                            item_2 = xmlDoc.CreateElement("item");

                            index_2 = xmlDoc.CreateElement("index");
                            index_2.InnerText = "344";
                            item_2.AppendChild(index_2);

                            type_2 = xmlDoc.CreateElement("type");
                            type_2.InnerText = @"STRING";
                            item_2.AppendChild(type_2);

                            data_2 = xmlDoc.CreateElement("data");

                            length_2 = xmlDoc.CreateAttribute("length");
                            // The label comes from whichever of the two phone kinds this is, under
                            // the same two-kind rule as the type code.
                            string label = string.Empty;

                            if (phone is AndroidPhone)
                            {
                                label = (phone as AndroidPhone).Label;
                            }
                            else
                            {
                                label = (phone as IOSPhone).Label;
                            }

                            length_2.Value = GetUTF8StringLength(label);
                            data_2.Attributes.Append(length_2);

                            data_2.InnerText = label;
                            item_2.AppendChild(data_2);

                            pItems.AppendChild(item_2);


                            //item
                            item_2 = xmlDoc.CreateElement("item");

                            index_2 = xmlDoc.CreateElement("index");
                            index_2.InnerText = "345";
                            item_2.AppendChild(index_2);

                            type_2 = xmlDoc.CreateElement("type");
                            type_2.InnerText = @"STRING";
                            item_2.AppendChild(type_2);

                            data_2 = xmlDoc.CreateElement("data");

                            length_2 = xmlDoc.CreateAttribute("length");

                            // The number is written exactly as stored, with any spaces or prefixes
                            // it holds.
                            length_2.Value = GetUTF8StringLength(phone.Number);
                            data_2.Attributes.Append(length_2);

                            data_2.InnerText = phone.Number;
                            item_2.AppendChild(data_2);

                            pItems.AppendChild(item_2);


                            //item
                            item_2 = xmlDoc.CreateElement("item");

                            index_2 = xmlDoc.CreateElement("index");
                            index_2.InnerText = "340";
                            item_2.AppendChild(index_2);

                            type_2 = xmlDoc.CreateElement("type");
                            type_2.InnerText = @"STRING";
                            item_2.AppendChild(type_2);

                            data_2 = xmlDoc.CreateElement("data");

                            length_2 = xmlDoc.CreateAttribute("length");
                            // Key 340 exists only for iOS phones; Android phones get an empty key
                            // with length 0.
                            string key = string.Empty;
                            if (phone is IOSPhone)
                            {
                                key = (phone as IOSPhone).Key;
                            }

                            length_2.Value = GetUTF8StringLength(key);
                            data_2.Attributes.Append(length_2);

                            data_2.InnerText = key;
                            item_2.AppendChild(data_2);

                            pItems.AppendChild(item_2);

                        }
                    }
#endregion
#endregion

                    //email
                    item_2 = xmlDoc.CreateElement("item");
                    // Item 351 is the LIST of emails. Each is a STRUCT 352 holding type 353, label
                    // 354, address 355 and key 350.
                    itemsContact_1.AppendChild(item_2);


                    index_2 = xmlDoc.CreateElement("index");
                    index_2.InnerText = "351";
                    item_2.AppendChild(index_2);

                    type_2 = xmlDoc.CreateElement("type");
                    type_2.InnerText = @"LIST";
                    item_2.AppendChild(type_2);

                    XmlElement emailItem = xmlDoc.CreateElement("items");
                    item_2.AppendChild(emailItem);

                    #region email
                    XmlElement eItem = null;
                    XmlElement eIndex = null;
                    XmlElement eType = null;
                    XmlElement eItems = null;

                    // A null or empty email list leaves item 351 with no children.
                    if (contact.Emails != null && contact.Emails.Count > 0)
                    {
                        foreach (IEmail email in contact.Emails)
                        {
                            eItem = xmlDoc.CreateElement("item");
                            emailItem.AppendChild(eItem);

                            eIndex = xmlDoc.CreateElement("index");
                            eIndex.InnerText = "352";
                            eItem.AppendChild(eIndex);

                            eType = xmlDoc.CreateElement("type");
                            eType.InnerText = @"STRUCT";
                            eItem.AppendChild(eType);

                            eItems = xmlDoc.CreateElement("items");
                            eItem.AppendChild(eItems);


                            //subItem
                            item_2 = xmlDoc.CreateElement("item");

                            index_2 = xmlDoc.CreateElement("index");
                            index_2.InnerText = "353";
                            item_2.AppendChild(index_2);

                            type_2 = xmlDoc.CreateElement("type");
                            type_2.InnerText = @"INT";
                            item_2.AppendChild(type_2);

                            data_2 = xmlDoc.CreateElement("data");

                            length_2 = xmlDoc.CreateAttribute("length");

                            // 3 is the fallback code. Android maps custom 0, home 1, work 2, other
                            // 3, mobile 4; iOS uses the same numbers for home, work, other and
                            // custom.
                            int code = 3;
                            if (email is AndroidEmail)
                            {
                                switch ((email as AndroidEmail).Type)
                                {
                                    case AndroidEmailTypes.Custom:
                                        code = 0;
                                        break;
                                    case AndroidEmailTypes.Home:
                                        code = 1;
                                        break;
                                    case AndroidEmailTypes.Work:
                                        code = 2;
                                        break;
                                    case AndroidEmailTypes.Other:
                                        code = 3;
                                        break;
                                    case AndroidEmailTypes.Mobile:
                                        code = 4;
                                        break;
                                }
                            }
                            else
                            {
                                switch ((email as IOSEmail).EmailType)
                                {
                                    case IOSEmailType.Home:
                                        code = 1;
                                        break;
                                    case IOSEmailType.Work:
                                        code = 2;
                                        break;
                                    case IOSEmailType.Other:
                                        code = 3;
                                        break;
                                    case IOSEmailType.Custom:
                                        code = 0;
                                        break;
                                }
                            }

                            length_2.Value = "4";
                            data_2.Attributes.Append(length_2);

                            data_2.InnerText = code.ToString();
                            item_2.AppendChild(data_2);

                            eItems.AppendChild(item_2);


                            //subItem
                            item_2 = xmlDoc.CreateElement("item");

                            index_2 = xmlDoc.CreateElement("index");
                            index_2.InnerText = "354";
                            item_2.AppendChild(index_2);

                            type_2 = xmlDoc.CreateElement("type");
                            type_2.InnerText = @"STRING";
                            item_2.AppendChild(type_2);

                            data_2 = xmlDoc.CreateElement("data");

                            length_2 = xmlDoc.CreateAttribute("length");

                            // Label and key are read from either an Android or an iOS email, so
                            // the list must hold only those two kinds.
                            string label = string.Empty;
                            if (email is AndroidEmail)
                            {
                                label = (email as AndroidEmail).Label;
                            }
                            else
                            {
                                label = (email as IOSEmail).Label;
                            }

                            length_2.Value = GetUTF8StringLength(label);
                            data_2.Attributes.Append(length_2);

                            data_2.InnerText = label;
                            item_2.AppendChild(data_2);

                            eItems.AppendChild(item_2);


                            //subItem
                            item_2 = xmlDoc.CreateElement("item");

                            index_2 = xmlDoc.CreateElement("index");
                            index_2.InnerText = "355";
                            item_2.AppendChild(index_2);

                            type_2 = xmlDoc.CreateElement("type");
                            type_2.InnerText = @"STRING";
                            item_2.AppendChild(type_2);

                            data_2 = xmlDoc.CreateElement("data");

                            length_2 = xmlDoc.CreateAttribute("length");

                            length_2.Value = GetUTF8StringLength(email.Value);
                            data_2.Attributes.Append(length_2);

                            data_2.InnerText = email.Value;
                            item_2.AppendChild(data_2);

                            eItems.AppendChild(item_2);

                            //subItem
                            item_2 = xmlDoc.CreateElement("item");

                            index_2 = xmlDoc.CreateElement("index");
                            index_2.InnerText = "350";
                            item_2.AppendChild(index_2);

                            type_2 = xmlDoc.CreateElement("type");
                            type_2.InnerText = @"STRING";
                            item_2.AppendChild(type_2);

                            data_2 = xmlDoc.CreateElement("data");

                            length_2 = xmlDoc.CreateAttribute("length");
                            // Unlike phones, emails read a key from both kinds.
                            string key = string.Empty;
                            if (email is AndroidEmail)
                            {
                                key = (email as AndroidEmail).Key;
                            }
                            else
                            {
                                key = (email as IOSEmail).Key;
                            }
                            length_2.Value = GetUTF8StringLength(key);
                            data_2.Attributes.Append(length_2);

                            data_2.InnerText = key;
                            item_2.AppendChild(data_2);

                            eItems.AppendChild(item_2);

                        }
                    }

#endregion

#region sub

                    //address
                    item_2 = xmlDoc.CreateElement("item");
                    // Item 361 is the LIST of postal addresses. Each STRUCT 362 holds type 363,
                    // label 364, province 365, city 366, street 367, postcode 368, formatted
                    // address 369, country code 370, country 371 and key 360.
                    itemsContact_1.AppendChild(item_2);


                    index_2 = xmlDoc.CreateElement("index");
                    index_2.InnerText = "361";
                    item_2.AppendChild(index_2);

                    type_2 = xmlDoc.CreateElement("type");
                    type_2.InnerText = @"LIST";
                    item_2.AppendChild(type_2);

                    XmlElement addressItem = xmlDoc.CreateElement("items");
                    item_2.AppendChild(addressItem);

                    XmlElement aItem = null;
                    XmlElement aIndex = null;
                    XmlElement aType = null;
                    XmlElement aItems = null;

                    // A contact without addresses still gets item 361, with an empty list.
                    if (contact.PostalAddresses != null && contact.PostalAddresses.Count > 0)
                    {
                        foreach (IPostalAddress address in contact.PostalAddresses)
                        {
                            aItem = xmlDoc.CreateElement("item");
                            addressItem.AppendChild(aItem);

                            aIndex = xmlDoc.CreateElement("index");
                            aIndex.InnerText = "362";
                            aItem.AppendChild(aIndex);

                            aType = xmlDoc.CreateElement("type");
                            aType.InnerText = @"STRUCT";
                            aItem.AppendChild(aType);

                            aItems = xmlDoc.CreateElement("items");
                            aItem.AppendChild(aItems);

                            //subItem
                            item_2 = xmlDoc.CreateElement("item");

                            index_2 = xmlDoc.CreateElement("index");
                            index_2.InnerText = "363";
                            item_2.AppendChild(index_2);

                            type_2 = xmlDoc.CreateElement("type");
                            type_2.InnerText = @"INT";
                            item_2.AppendChild(type_2);

                            data_2 = xmlDoc.CreateElement("data");

                            length_2 = xmlDoc.CreateAttribute("length");

                            // 1 is the fallback code; both platforms map custom 0, home 1, work 2
                            // and other 3.
                            int code = 1;
                            if (address is AndroidPostalAddress)
                            {
                                switch ((address as AndroidPostalAddress).Type)
                                {
                                    case AndroidPostalAddressTypes.Custom:
                                        code = 0;
                                        break;
                                    case AndroidPostalAddressTypes.Home:
                                        code = 1;
                                        break;
                                    case AndroidPostalAddressTypes.Work:
                                        code = 2;
                                        break;
                                    case AndroidPostalAddressTypes.Other:
                                        code = 3;
                                        break;
                                }
                            }
                            else
                            {
                                switch ((address as IOSPostalAddress).AddressType)
                                {
                                    case PostalAddressType.Home:
                                        code = 1;
                                        break;
                                    case PostalAddressType.Work:
                                        code = 2;
                                        break;
                                    case PostalAddressType.Other:
                                        code = 3;
                                        break;
                                    case PostalAddressType.Custom:
                                        code = 0;
                                        break;
                                }
                            }

                            length_2.Value = "4";
                            data_2.Attributes.Append(length_2);

                            data_2.InnerText = code.ToString();
                            item_2.AppendChild(data_2);

                            aItems.AppendChild(item_2);


                            //subItem
                            item_2 = xmlDoc.CreateElement("item");

                            index_2 = xmlDoc.CreateElement("index");
                            index_2.InnerText = "364";
                            item_2.AppendChild(index_2);

                            type_2 = xmlDoc.CreateElement("type");
                            type_2.InnerText = @"STRING";
                            item_2.AppendChild(type_2);

                            data_2 = xmlDoc.CreateElement("data");

                            length_2 = xmlDoc.CreateAttribute("length");

                            string label = string.Empty;
                            if (address is AndroidPostalAddress)
                            {
                                label = (address as AndroidPostalAddress).Label;
                            }
                            else
                            {
                                label = (address as IOSPostalAddress).Label;
                            }

                            length_2.Value = GetUTF8StringLength(label);
                            data_2.Attributes.Append(length_2);

                            data_2.InnerText = label;
                            item_2.AppendChild(data_2);

                            aItems.AppendChild(item_2);


                            //subItem
                            item_2 = xmlDoc.CreateElement("item");

                            index_2 = xmlDoc.CreateElement("index");
                            index_2.InnerText = "365";
                            item_2.AppendChild(index_2);

                            type_2 = xmlDoc.CreateElement("type");
                            type_2.InnerText = @"STRING";
                            item_2.AppendChild(type_2);

                            data_2 = xmlDoc.CreateElement("data");

                            length_2 = xmlDoc.CreateAttribute("length");

                            string province = string.Empty;
                            if (address is AndroidPostalAddress)
                            {
                                province = (address as AndroidPostalAddress).Province;
                            }
                            else
                            {
                                province = (address as IOSPostalAddress).Province;
                            }

                            length_2.Value = GetUTF8StringLength(province);
                            data_2.Attributes.Append(length_2);

                            data_2.InnerText = province;
                            item_2.AppendChild(data_2);

                            aItems.AppendChild(item_2);


                            //subItem
                            item_2 = xmlDoc.CreateElement("item");

                            index_2 = xmlDoc.CreateElement("index");
                            index_2.InnerText = "366";
                            item_2.AppendChild(index_2);

                            type_2 = xmlDoc.CreateElement("type");
                            type_2.InnerText = @"STRING";
                            item_2.AppendChild(type_2);

                            data_2 = xmlDoc.CreateElement("data");

                            length_2 = xmlDoc.CreateAttribute("length");

                            string city = string.Empty;
                            if (address is AndroidPostalAddress)
                            {
                                city = (address as AndroidPostalAddress).City;
                            }
                            else
                            {
                                city = (address as IOSPostalAddress).City;
                            }

                            length_2.Value = GetUTF8StringLength(city);
                            data_2.Attributes.Append(length_2);

                            data_2.InnerText = city;
                            item_2.AppendChild(data_2);

                            aItems.AppendChild(item_2);


                            //subItem
                            item_2 = xmlDoc.CreateElement("item");

                            index_2 = xmlDoc.CreateElement("index");
                            index_2.InnerText = "367";
                            item_2.AppendChild(index_2);

                            type_2 = xmlDoc.CreateElement("type");
                            type_2.InnerText = @"STRING";
                            item_2.AppendChild(type_2);

                            data_2 = xmlDoc.CreateElement("data");

                            length_2 = xmlDoc.CreateAttribute("length");

                            string street = string.Empty;
                            if (address is AndroidPostalAddress)
                            {
                                street = (address as AndroidPostalAddress).Street;
                            }
                            else
                            {
                                street = (address as IOSPostalAddress).Street;
                            }

                            length_2.Value = GetUTF8StringLength(street);
                            data_2.Attributes.Append(length_2);

                            data_2.InnerText = street;
                            item_2.AppendChild(data_2);

                            aItems.AppendChild(item_2);

                            //subItem
                            item_2 = xmlDoc.CreateElement("item");

                            index_2 = xmlDoc.CreateElement("index");
                            index_2.InnerText = "368";
                            item_2.AppendChild(index_2);

                            type_2 = xmlDoc.CreateElement("type");
                            type_2.InnerText = @"STRING";
                            item_2.AppendChild(type_2);

                            data_2 = xmlDoc.CreateElement("data");

                            length_2 = xmlDoc.CreateAttribute("length");

                            // Android addresses supply ZipCode and iOS ones Postcode for the same
                            // item 368.
                            string postCode = string.Empty;
                            if (address is AndroidPostalAddress)
                            {
                                postCode = (address as AndroidPostalAddress).ZipCode;
                            }
                            else
                            {
                                postCode = (address as IOSPostalAddress).Postcode;
                            }

                            length_2.Value = GetUTF8StringLength(postCode);
                            data_2.Attributes.Append(length_2);

                            data_2.InnerText = postCode;
                            item_2.AppendChild(data_2);

                            aItems.AppendChild(item_2);

                            //subItem
                            item_2 = xmlDoc.CreateElement("item");

                            index_2 = xmlDoc.CreateElement("index");
                            index_2.InnerText = "369";
                            item_2.AppendChild(index_2);

                            type_2 = xmlDoc.CreateElement("type");
                            type_2.InnerText = @"STRING";
                            item_2.AppendChild(type_2);

                            data_2 = xmlDoc.CreateElement("data");

                            length_2 = xmlDoc.CreateAttribute("length");

                            // Only Android addresses have a display address; other addresses write
                            // an empty 369.
                            string formattedAddress = string.Empty;
                            if (address is AndroidPostalAddress)
                            {
                                formattedAddress = (address as AndroidPostalAddress).DisplayAddress;
                            }

                            length_2.Value = GetUTF8StringLength(formattedAddress);
                            data_2.Attributes.Append(length_2);

                            data_2.InnerText = formattedAddress;
                            item_2.AppendChild(data_2);

                            aItems.AppendChild(item_2);


                            //subItem
                            item_2 = xmlDoc.CreateElement("item");

                            index_2 = xmlDoc.CreateElement("index");
                            index_2.InnerText = "370";
                            item_2.AppendChild(index_2);

                            type_2 = xmlDoc.CreateElement("type");
                            type_2.InnerText = @"STRING";
                            item_2.AppendChild(type_2);

                            data_2 = xmlDoc.CreateElement("data");

                            length_2 = xmlDoc.CreateAttribute("length");

                            string countryCode = string.Empty;
                            if (address is AndroidPostalAddress)
                            {
                                countryCode = (address as AndroidPostalAddress).CountryCode;
                            }
                            else
                            {
                                countryCode = (address as IOSPostalAddress).CountryCode;
                            }

                            length_2.Value = GetUTF8StringLength(countryCode);
                            data_2.Attributes.Append(length_2);

                            data_2.InnerText = countryCode;
                            item_2.AppendChild(data_2);

                            aItems.AppendChild(item_2);


                            //subItem
                            item_2 = xmlDoc.CreateElement("item");

                            index_2 = xmlDoc.CreateElement("index");
                            index_2.InnerText = "371";
                            item_2.AppendChild(index_2);

                            type_2 = xmlDoc.CreateElement("type");
                            type_2.InnerText = @"STRING";
                            item_2.AppendChild(type_2);

                            data_2 = xmlDoc.CreateElement("data");

                            length_2 = xmlDoc.CreateAttribute("length");

                            string default_country = string.Empty;
                            if (address is AndroidPostalAddress)
                            {
                                default_country = (address as AndroidPostalAddress).Country;
                            }
                            else
                            {
                                default_country = (address as IOSPostalAddress).Country;
                            }

                            length_2.Value = GetUTF8StringLength(default_country);
                            data_2.Attributes.Append(length_2);

                            data_2.InnerText = default_country;
                            item_2.AppendChild(data_2);

                            aItems.AppendChild(item_2);


                            //subItem
                            item_2 = xmlDoc.CreateElement("item");

                            index_2 = xmlDoc.CreateElement("index");
                            index_2.InnerText = "360";
                            item_2.AppendChild(index_2);

                            type_2 = xmlDoc.CreateElement("type");
                            type_2.InnerText = @"STRING";
                            item_2.AppendChild(type_2);

                            data_2 = xmlDoc.CreateElement("data");

                            length_2 = xmlDoc.CreateAttribute("length");

                            string key = string.Empty;
                            if (address is AndroidPostalAddress)
                            {
                                key = (address as AndroidPostalAddress).Key;
                            }
                            else
                            {
                                key = (address as IOSPostalAddress).Key;
                            }

                            length_2.Value = GetUTF8StringLength(key);
                            data_2.Attributes.Append(length_2);

                            data_2.InnerText = key;
                            item_2.AppendChild(data_2);

                            aItems.AppendChild(item_2);

                        }
                    }
#endregion

#region sub

                    //im
                    item_2 = xmlDoc.CreateElement("item");
                    // Item 381 is the LIST of instant-messaging accounts. Each STRUCT 382 holds
                    // 383 and 384 as INT values of 1, an empty 385, then the account value 386,
                    // label 387 and key 380.
                    itemsContact_1.AppendChild(item_2);


                    index_2 = xmlDoc.CreateElement("index");
                    index_2.InnerText = "381";
                    item_2.AppendChild(index_2);

                    type_2 = xmlDoc.CreateElement("type");
                    type_2.InnerText = @"LIST";
                    item_2.AppendChild(type_2);

                    XmlElement imItem = xmlDoc.CreateElement("items");
                    item_2.AppendChild(imItem);


                    if (contact.IMs != null && contact.IMs.Count > 0)
                    {
                        foreach (IIM im in contact.IMs)
                        {
                            // The variables aItem, aIndex, aType and aItems from the address
                            // section are reused here and again for websites and date events.
                            aItem = xmlDoc.CreateElement("item");
                            imItem.AppendChild(aItem);

                            aIndex = xmlDoc.CreateElement("index");
                            aIndex.InnerText = "382";
                            aItem.AppendChild(aIndex);

                            aType = xmlDoc.CreateElement("type");
                            aType.InnerText = @"STRUCT";
                            aItem.AppendChild(aType);

                            aItems = xmlDoc.CreateElement("items");
                            aItem.AppendChild(aItems);

                            #region item_1

                            item_2 = xmlDoc.CreateElement("item");

                            index_2 = xmlDoc.CreateElement("index");
                            index_2.InnerText = "383";
                            item_2.AppendChild(index_2);

                            type_2 = xmlDoc.CreateElement("type");
                            type_2.InnerText = @"INT";
                            item_2.AppendChild(type_2);

                            data_2 = xmlDoc.CreateElement("data");

                            length_2 = xmlDoc.CreateAttribute("length");
                            int imCode = 1;

                            length_2.Value = "4";
                            data_2.Attributes.Append(length_2);

                            data_2.InnerText = imCode.ToString();
                            item_2.AppendChild(data_2);

                            aItems.AppendChild(item_2);
#endregion

#region item_2

                            item_2 = xmlDoc.CreateElement("item");

                            index_2 = xmlDoc.CreateElement("index");
                            index_2.InnerText = "384";
                            item_2.AppendChild(index_2);

                            type_2 = xmlDoc.CreateElement("type");
                            type_2.InnerText = @"INT";
                            item_2.AppendChild(type_2);

                            data_2 = xmlDoc.CreateElement("data");

                            length_2 = xmlDoc.CreateAttribute("length");


                            if (im is AndroidIM)
                            {
                                switch ((im as AndroidIM).Type)
                                {
                                    case AndroidIMType.Custom:
                                        break;
                                    case AndroidIMType.AIM:
                                        break;
                                    case AndroidIMType.WindowsLive:
                                        break;
                                    case AndroidIMType.Yahoo:
                                        break;
                                    case AndroidIMType.Skype:
                                        break;
                                    case AndroidIMType.QQ:
                                        break;
                                    case AndroidIMType.GooleTalk:
                                        break;
                                    case AndroidIMType.ICQ:
                                        break;
                                    case AndroidIMType.Jabber:
                                        break;
                                    case AndroidIMType.Fetion:
                                        break;
                                    case AndroidIMType.MSN:
                                        break;

                                }
                            }
                            else
                            {
                                switch ((im as IOSIM).IMServiceKind)
                                {
                                    case IOSIMServiceKind.AIM:
                                        break;
                                    case IOSIMServiceKind.GoogleTalk:
                                        break;
                                    case IOSIMServiceKind.Yahoo:
                                        break;
                                    case IOSIMServiceKind.MSN:
                                        break;
                                    case IOSIMServiceKind.ICQ:
                                        break;
                                    case IOSIMServiceKind.Jabber:
                                        break;
                                    case IOSIMServiceKind.Skype:
                                        break;
                                    case IOSIMServiceKind.QQ:
                                        break;
                                    case IOSIMServiceKind.Facebook:
                                        break;
                                    case IOSIMServiceKind.GaduGadu:
                                        break;
                                    case IOSIMServiceKind.Custom:
                                        break;
                                }
                            }

                            length_2.Value = "4";
                            data_2.Attributes.Append(length_2);

                            data_2.InnerText = imCode.ToString();
                            item_2.AppendChild(data_2);

                            aItems.AppendChild(item_2);
#endregion

#region item_3

                            item_2 = xmlDoc.CreateElement("item");

                            index_2 = xmlDoc.CreateElement("index");
                            index_2.InnerText = "385";
                            item_2.AppendChild(index_2);

                            type_2 = xmlDoc.CreateElement("type");
                            type_2.InnerText = @"STRING";
                            item_2.AppendChild(type_2);

                            data_2 = xmlDoc.CreateElement("data");

                            length_2 = xmlDoc.CreateAttribute("length");

                            length_2.Value = "0";
                            data_2.Attributes.Append(length_2);

                            data_2.InnerText = string.Empty;
                            item_2.AppendChild(data_2);

                            aItems.AppendChild(item_2);
#endregion

#region item_4

                            item_2 = xmlDoc.CreateElement("item");

                            index_2 = xmlDoc.CreateElement("index");
                            index_2.InnerText = "386";
                            item_2.AppendChild(index_2);

                            type_2 = xmlDoc.CreateElement("type");
                            type_2.InnerText = @"STRING";
                            item_2.AppendChild(type_2);

                            data_2 = xmlDoc.CreateElement("data");

                            length_2 = xmlDoc.CreateAttribute("length");

                            string imValue = string.Empty;

                            if (im is AndroidIM)
                            {
                                imValue = (im as AndroidIM).Value;
                            }
                            else
                            {
                                imValue = (im as IOSIM).Value;
                            }

                            length_2.Value = GetUTF8StringLength(imValue);
                            data_2.Attributes.Append(length_2);

                            data_2.InnerText = imValue;
                            item_2.AppendChild(data_2);

                            aItems.AppendChild(item_2);
#endregion

#region item_5

                            item_2 = xmlDoc.CreateElement("item");

                            index_2 = xmlDoc.CreateElement("index");
                            index_2.InnerText = "387";
                            item_2.AppendChild(index_2);

                            type_2 = xmlDoc.CreateElement("type");
                            type_2.InnerText = @"STRING";
                            item_2.AppendChild(type_2);

                            data_2 = xmlDoc.CreateElement("data");

                            length_2 = xmlDoc.CreateAttribute("length");

                            string imLabel = string.Empty;

                            if (im is AndroidIM)
                            {
                                imLabel = (im as AndroidIM).Label;
                            }
                            else
                            {
                                imLabel = (im as IOSIM).Label;
                            }

                            length_2.Value = GetUTF8StringLength(imLabel);
                            data_2.Attributes.Append(length_2);

                            data_2.InnerText = imLabel;
                            item_2.AppendChild(data_2);

                            aItems.AppendChild(item_2);
#endregion

#region item_6

                            item_2 = xmlDoc.CreateElement("item");

                            index_2 = xmlDoc.CreateElement("index");
                            index_2.InnerText = "380";
                            item_2.AppendChild(index_2);

                            type_2 = xmlDoc.CreateElement("type");
                            type_2.InnerText = @"STRING";
                            item_2.AppendChild(type_2);

                            data_2 = xmlDoc.CreateElement("data");

                            length_2 = xmlDoc.CreateAttribute("length");

                            string imKey = string.Empty;

                            if (im is AndroidIM)
                            {
                                imKey = (im as AndroidIM).Key;
                            }
                            else
                            {
                                imKey = (im as IOSIM).Key;
                            }

                            length_2.Value = GetUTF8StringLength(imKey);
                            data_2.Attributes.Append(length_2);

                            data_2.InnerText = imKey;
                            item_2.AppendChild(data_2);

                            aItems.AppendChild(item_2);
#endregion

                        }
                    }
#endregion

#region sub

                    //organiztions
                    item_2 = xmlDoc.CreateElement("item");
                    itemsContact_1.AppendChild(item_2);


                    index_2 = xmlDoc.CreateElement("index");
                    index_2.InnerText = "391";
                    item_2.AppendChild(index_2);

                    type_2 = xmlDoc.CreateElement("type");
                    type_2.InnerText = @"LIST";
                    item_2.AppendChild(type_2);

                    XmlElement oItem = xmlDoc.CreateElement("items");
                    item_2.AppendChild(oItem);

                    if (contact.Organizations != null && contact.Organizations.Count > 0)
                    {
                        foreach (IOrganization organization in contact.Organizations)
                        {

                        }
                    }
#endregion

#region sub

                    //websites
                    item_2 = xmlDoc.CreateElement("item");
                    // Item 401 is the LIST of websites. Each STRUCT 402 holds kind 403, address
                    // 404 and key 400.
                    itemsContact_1.AppendChild(item_2);


                    index_2 = xmlDoc.CreateElement("index");
                    index_2.InnerText = "401";
                    item_2.AppendChild(index_2);

                    type_2 = xmlDoc.CreateElement("type");
                    type_2.InnerText = @"LIST";
                    item_2.AppendChild(type_2);

                    XmlElement webItem = xmlDoc.CreateElement("items");
                    item_2.AppendChild(webItem);

                    //web
                    if (contact.Websites != null && contact.Websites.Count > 0)
                    {
                        foreach (IWebsite website in contact.Websites)
                        {


                            aItem = xmlDoc.CreateElement("item");
                            webItem.AppendChild(aItem);

                            aIndex = xmlDoc.CreateElement("index");
                            aIndex.InnerText = "402";
                            aItem.AppendChild(aIndex);

                            aType = xmlDoc.CreateElement("type");
                            aType.InnerText = @"STRUCT";
                            aItem.AppendChild(aType);

                            aItems = xmlDoc.CreateElement("items");
                            aItem.AppendChild(aItems);

                            #region 

                            //subItem
                            item_2 = xmlDoc.CreateElement("item");

                            index_2 = xmlDoc.CreateElement("index");
                            index_2.InnerText = "403";
                            item_2.AppendChild(index_2);

                            type_2 = xmlDoc.CreateElement("type");
                            type_2.InnerText = @"INT";
                            item_2.AppendChild(type_2);

                            data_2 = xmlDoc.CreateElement("data");

                            length_2 = xmlDoc.CreateAttribute("length");

                            // -1 marks a website whose kind is not known: every website that is
                            // not an IOSWebsite, and iOS kinds outside the five cases. iOS maps
                            // custom 0, other 1, home 2, work 3, home page 4.
                            int code = -1;
                            if (website is IOSWebsite)
                            {
                                switch ((website as IOSWebsite).WebKind)
                                {
                                    case IOSWebKind.HomePage:
                                        code = 4;
                                        break;
                                    case IOSWebKind.Work:
                                        code = 3;
                                        break;
                                    case IOSWebKind.Home:
                                        code = 2;
                                        break;
                                    case IOSWebKind.Other:
                                        code = 1;
                                        break;
                                    case IOSWebKind.Custom:
                                        code = 0;
                                        break;
                                }
                            }

                            length_2.Value = "4";
                            data_2.Attributes.Append(length_2);

                            data_2.InnerText = code.ToString();
                            item_2.AppendChild(data_2);

                            aItems.AppendChild(item_2);
#endregion

#region

                            //subItem
                            item_2 = xmlDoc.CreateElement("item");

                            index_2 = xmlDoc.CreateElement("index");
                            index_2.InnerText = "404";
                            item_2.AppendChild(index_2);

                            type_2 = xmlDoc.CreateElement("type");
                            type_2.InnerText = @"STRING";
                            item_2.AppendChild(type_2);

                            data_2 = xmlDoc.CreateElement("data");

                            length_2 = xmlDoc.CreateAttribute("length");

                            // A null or empty website address becomes an empty string with length
                            // 0.
                            string value = string.Empty;
                                                        
                            if (!string.IsNullOrEmpty(website.Value))
                            {
                                value = website.Value;
                            }

                            length_2.Value = GetUTF8StringLength(value);
                            data_2.Attributes.Append(length_2);

                            data_2.InnerText = value;
                            item_2.AppendChild(data_2);

                            aItems.AppendChild(item_2);
#endregion

#region

                            //subItem
                            item_2 = xmlDoc.CreateElement("item");

                            index_2 = xmlDoc.CreateElement("index");
                            index_2.InnerText = "400";
                            item_2.AppendChild(index_2);

                            type_2 = xmlDoc.CreateElement("type");
                            type_2.InnerText = @"STRING";
                            item_2.AppendChild(type_2);

                            data_2 = xmlDoc.CreateElement("data");

                            length_2 = xmlDoc.CreateAttribute("length");
                            // Only iOS websites carry a key; all others get an empty one.
                            string key = string.Empty;
                            if (website is IOSWebsite)
                            {
                                key = (website as IOSWebsite).Key;
                            }

                            length_2.Value = GetUTF8StringLength(key);
                            data_2.Attributes.Append(length_2);

                            data_2.InnerText = key;
                            item_2.AppendChild(data_2);

                            aItems.AppendChild(item_2);
#endregion
                        }
                    }
#endregion

#region sub

                    //date events
                    item_2 = xmlDoc.CreateElement("item");
                    // Item 411 is the LIST of date events. Each STRUCT 412 holds kind 413, the
                    // value text 414 and key 410.
                    itemsContact_1.AppendChild(item_2);


                    index_2 = xmlDoc.CreateElement("index");
                    index_2.InnerText = "411";
                    item_2.AppendChild(index_2);

                    type_2 = xmlDoc.CreateElement("type");
                    type_2.InnerText = @"LIST";
                    item_2.AppendChild(type_2);

                    XmlElement relationItems = xmlDoc.CreateElement("items");
                    item_2.AppendChild(relationItems);


                    if (contact.DateEvents != null && contact.DateEvents.Count > 0)
                    {
                        foreach (IDateEvent dateEvent in contact.DateEvents)
                        {
                            aItem = xmlDoc.CreateElement("item");
                            relationItems.AppendChild(aItem);

                            aIndex = xmlDoc.CreateElement("index");
                            aIndex.InnerText = "412";
                            aItem.AppendChild(aIndex);

                            aType = xmlDoc.CreateElement("type");
                            aType.InnerText = @"STRUCT";
                            aItem.AppendChild(aType);

                            aItems = xmlDoc.CreateElement("items");
                            aItem.AppendChild(aItems);

                            #region item
                            item_2 = xmlDoc.CreateElement("item");

                            index_2 = xmlDoc.CreateElement("index");
                            index_2.InnerText = "413";
                            item_2.AppendChild(index_2);

                            type_2 = xmlDoc.CreateElement("type");
                            type_2.InnerText = @"INT";
                            item_2.AppendChild(type_2);

                            data_2 = xmlDoc.CreateElement("data");

                            length_2 = xmlDoc.CreateAttribute("length");

                            // -1 for events that are not IOSDateEvent and for unlisted kinds; iOS
                            // maps custom 0, other 1, anniversary 4.
                            int dateType = -1;
                            if (dateEvent is IOSDateEvent)
                            {
                                switch((dateEvent as IOSDateEvent).Kind)
                                {
                                    case IOSDateKind.Anniversary:
                                        dateType = 4;
                                        break;
                                    case IOSDateKind.Other:
                                        dateType = 1;
                                        break;
                                    case IOSDateKind.Custom:
                                        dateType = 0;
                                        break;
                                }
                            }

                            length_2.Value = "4";
                            data_2.Attributes.Append(length_2);

                            data_2.InnerText = dateType.ToString();
                            item_2.AppendChild(data_2);

                            aItems.AppendChild(item_2);
#endregion

#region

                            //subItem
                            item_2 = xmlDoc.CreateElement("item");

                            index_2 = xmlDoc.CreateElement("index");
                            index_2.InnerText = "414";
                            item_2.AppendChild(index_2);

                            type_2 = xmlDoc.CreateElement("type");
                            type_2.InnerText = @"STRING";
                            item_2.AppendChild(type_2);

                            data_2 = xmlDoc.CreateElement("data");

                            length_2 = xmlDoc.CreateAttribute("length");

                            // The value is written through its own ToString, so its text form is
                            // whatever that method produces, and the length is the byte count of
                            // that text.
                            length_2.Value = GetUTF8StringLength(dateEvent.Value.ToString());
                            data_2.Attributes.Append(length_2);

                            data_2.InnerText = dateEvent.Value.ToString();
                            item_2.AppendChild(data_2);

                            aItems.AppendChild(item_2);
#endregion

#region

                            //subItem
                            item_2 = xmlDoc.CreateElement("item");

                            index_2 = xmlDoc.CreateElement("index");
                            index_2.InnerText = "410";
                            item_2.AppendChild(index_2);

                            type_2 = xmlDoc.CreateElement("type");
                            type_2.InnerText = @"STRING";
                            item_2.AppendChild(type_2);

                            data_2 = xmlDoc.CreateElement("data");

                            length_2 = xmlDoc.CreateAttribute("length");

                            string dateKey = string.Empty;
                            if (dateEvent is IOSDateEvent)
                            {
                                dateKey = (dateEvent as IOSDateEvent).Key;
                            }

                            length_2.Value = GetUTF8StringLength(dateKey);
                            data_2.Attributes.Append(length_2);

                            data_2.InnerText = dateKey;
                            item_2.AppendChild(data_2);

                            aItems.AppendChild(item_2);
#endregion

                        }
                    }
#endregion
                }
                #endregion

                // Attaches the filled contact list to item 301, then 301 to the header STRUCT,
                // then the STRUCT to the root items.
                item_1.AppendChild(items_2);
                itemsElem_1.AppendChild(item_1);
#endregion
#endregion

                itemsElem.AppendChild(itemElem_1);
#endregion

                //contact.dat
                string contactPath = Path.Combine(destDirectoryPath, "contact.dat");
                //先删除该文件，如果存在的话
                if (File.Exists(contactPath))
                {
                    File.Delete(contactPath);
                }

                UTF8Encoding contactUTF8 = new UTF8Encoding(false);
                // Same overwrite pattern as backup.dat: any old file is deleted, then the one-line
                // XML is appended as UTF-8 without a byte order mark.
                System.IO.File.AppendAllText(contactPath, xmlDoc.InnerXml, contactUTF8);

                #endregion
            }
        }

        /// <summary>
        /// 标准化短消息数据包
        /// </summary>
        /// <param name="sourceDirectoryPath"></param>
        /// <param name="destDirectoryPath"></param>
        internal static void CreateSMS(string sourceDirectoryPath, string destDirectoryPath, List<SmsInfo> _listSmsInfo)
        {
            // Writes sms.dat only for a non-empty list; the list must not be null, which holds for
            // the list Convert supplies.
            if (_listSmsInfo.Count > 0)
            {
                XmlDocument xmlDoc = new XmlDocument();

                XmlDeclaration xmldecl = xmlDoc.CreateXmlDeclaration("1.0", "UTF-8", String.Empty);
                xmlDoc.AppendChild(xmldecl);

                XmlElement xmlRoot = xmlDoc.CreateElement("root");
                xmlDoc.AppendChild(xmlRoot);

                #region root

                XmlElement versionElem = xmlDoc.CreateElement("version");
                versionElem.InnerText = "1";
                xmlRoot.AppendChild(versionElem);

                XmlElement categoryElem = xmlDoc.CreateElement("category");
                categoryElem.InnerText = "11";
                xmlRoot.AppendChild(categoryElem);

                // The root items node is filled first and attached after the loop, so it still
                // follows version and category.
                XmlElement itemsElem = xmlDoc.CreateElement("items");

                #endregion

                // i numbers the messages from 1 in list order and becomes item 2 of each STRUCT;
                // the id read from the JSON is not written.
                int i = 0;
                foreach (SmsInfo info in _listSmsInfo)
                {
                    i = i + 1;

                    #region item-1
                    // Each message is a STRUCT with index 1 holding serial 2, number 3, body 4,
                    // time 5, type 6 and read flag 7.
                    XmlElement itemElem = xmlDoc.CreateElement("item");

                    XmlElement indexElem = xmlDoc.CreateElement("index");
                    indexElem.InnerText = "1";
                    itemElem.AppendChild(indexElem);

                    XmlElement typeElem = xmlDoc.CreateElement("type");
                    typeElem.InnerText = @"STRUCT";
                    itemElem.AppendChild(typeElem);

                    // The message fields go into itemsElem_1, which is attached to the message
                    // STRUCT only after all six fields are built.
                    XmlElement itemsElem_1 = xmlDoc.CreateElement("items");

                    #region item2

                    XmlElement itemElem_2 = xmlDoc.CreateElement("item");

                    XmlElement indexElem_2 = xmlDoc.CreateElement("index");
                    indexElem_2.InnerText = "2";
                    itemElem_2.AppendChild(indexElem_2);

                    XmlElement typeElem_2 = xmlDoc.CreateElement("type");
                    typeElem_2.InnerText = @"INT";
                    itemElem_2.AppendChild(typeElem_2);

                    XmlElement dataElem_2 = xmlDoc.CreateElement("data");

                    XmlAttribute lengthElem_2 = xmlDoc.CreateAttribute("length");
                    lengthElem_2.Value = "4";
                    dataElem_2.Attributes.Append(lengthElem_2);

                    dataElem_2.InnerText = i.ToString();
                    itemElem_2.AppendChild(dataElem_2);

                    itemsElem_1.AppendChild(itemElem_2);

                    #endregion

                    #region item3

                    itemElem_2 = xmlDoc.CreateElement("item");

                    indexElem_2 = xmlDoc.CreateElement("index");
                    indexElem_2.InnerText = "3";
                    itemElem_2.AppendChild(indexElem_2);

                    typeElem_2 = xmlDoc.CreateElement("type");
                    typeElem_2.InnerText = @"STRING";
                    itemElem_2.AppendChild(typeElem_2);

                    dataElem_2 = xmlDoc.CreateElement("data");

                    lengthElem_2 = xmlDoc.CreateAttribute("length");
                    // Number and body lengths are UTF-8 byte counts, so a body of ten Chinese
                    // characters has length 30.
                    lengthElem_2.Value = GetUTF8StringLength(info.Number);
                    dataElem_2.Attributes.Append(lengthElem_2);

                    dataElem_2.InnerText = info.Number;
                    itemElem_2.AppendChild(dataElem_2);

                    itemsElem_1.AppendChild(itemElem_2);

                    #endregion

                    #region item4

                    itemElem_2 = xmlDoc.CreateElement("item");

                    indexElem_2 = xmlDoc.CreateElement("index");
                    indexElem_2.InnerText = "4";
                    itemElem_2.AppendChild(indexElem_2);

                    typeElem_2 = xmlDoc.CreateElement("type");
                    typeElem_2.InnerText = @"STRING";
                    itemElem_2.AppendChild(typeElem_2);

                    dataElem_2 = xmlDoc.CreateElement("data");

                    lengthElem_2 = xmlDoc.CreateAttribute("length");
                    lengthElem_2.Value = GetUTF8StringLength(info.Context);
                    dataElem_2.Attributes.Append(lengthElem_2);

                    dataElem_2.InnerText = info.Context;
                    itemElem_2.AppendChild(dataElem_2);

                    itemsElem_1.AppendChild(itemElem_2);

                    #endregion

                    #region item5

                    itemElem_2 = xmlDoc.CreateElement("item");

                    indexElem_2 = xmlDoc.CreateElement("index");
                    indexElem_2.InnerText = "5";
                    itemElem_2.AppendChild(indexElem_2);

                    typeElem_2 = xmlDoc.CreateElement("type");
                    typeElem_2.InnerText = @"INT64";
                    itemElem_2.AppendChild(typeElem_2);

                    dataElem_2 = xmlDoc.CreateElement("data");

                    lengthElem_2 = xmlDoc.CreateAttribute("length");
                    lengthElem_2.Value = "8";
                    dataElem_2.Attributes.Append(lengthElem_2);

                    // Turns the local time from GetTime back into Unix seconds; the fraction is
                    // cut off, so a 13-digit stamp of 1000000000999 milliseconds is written as
                    // 1000000000.
                    long timeElem = (long)(info.Date.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
                    dataElem_2.InnerText = timeElem.ToString();


                    itemElem_2.AppendChild(dataElem_2);

                    itemsElem_1.AppendChild(itemElem_2);

                    #endregion

                    #region item6

                    itemElem_2 = xmlDoc.CreateElement("item");

                    indexElem_2 = xmlDoc.CreateElement("index");
                    indexElem_2.InnerText = "6";
                    itemElem_2.AppendChild(indexElem_2);

                    typeElem_2 = xmlDoc.CreateElement("type");
                    typeElem_2.InnerText = @"INT";
                    itemElem_2.AppendChild(typeElem_2);

                    dataElem_2 = xmlDoc.CreateElement("data");

                    lengthElem_2 = xmlDoc.CreateAttribute("length");
                    lengthElem_2.Value = "4";
                    dataElem_2.Attributes.Append(lengthElem_2);

                    // Maps the stored type to output codes: inbox 1, sent 2, draft 3, outbox 4,
                    // failed 5, and 8 for anything else.
                    int smsType = 1;
                    if (info.Type == (int)SmsCollectionTypes.DRAFT)
                    {
                        smsType = 3;
                    }
                    else if (info.Type == (int)SmsCollectionTypes.FAILED)
                    {
                        smsType = 5;
                    }
                    else if (info.Type == (int)SmsCollectionTypes.INBOX)
                    {
                        smsType = 1;//inbox
                    }
                    else if (info.Type == (int)SmsCollectionTypes.OUTBOX)
                    {
                        smsType = 4;
                    }
                    else if (info.Type == (int)SmsCollectionTypes.SENT)
                    {
                        smsType = 2;//sent
                    }
                    else
                    {
                        smsType = 8;
                    }


                    dataElem_2.InnerText = smsType.ToString();
                    itemElem_2.AppendChild(dataElem_2);

                    itemsElem_1.AppendChild(itemElem_2);

                    #endregion

                    #region item7

                    itemElem_2 = xmlDoc.CreateElement("item");

                    indexElem_2 = xmlDoc.CreateElement("index");
                    indexElem_2.InnerText = "7";
                    itemElem_2.AppendChild(indexElem_2);

                    typeElem_2 = xmlDoc.CreateElement("type");
                    typeElem_2.InnerText = @"BOOL";
                    itemElem_2.AppendChild(typeElem_2);

                    dataElem_2 = xmlDoc.CreateElement("data");

                    lengthElem_2 = xmlDoc.CreateAttribute("length");
                    lengthElem_2.Value = "1";
                    dataElem_2.Attributes.Append(lengthElem_2);

                    // bool.ToString gives True or False with a capital first letter.
                    dataElem_2.InnerText = info.Read.ToString();
                    itemElem_2.AppendChild(dataElem_2);

                    itemsElem_1.AppendChild(itemElem_2);

                    #endregion

                    itemElem.AppendChild(itemsElem_1);

                    #endregion

                    itemsElem.AppendChild(itemElem);
                }

                // Attaching the items node here, after the loop, places it as the last child of
                // root.
                xmlRoot.AppendChild(itemsElem);

                #region sms.dat

                string smsPath = Path.Combine(destDirectoryPath, "sms.dat");

                //先删除该文件，如果存在的话
                if (File.Exists(smsPath))
                {
                    File.Delete(smsPath);
                }

                UTF8Encoding smsUTF8 = new UTF8Encoding(false);
                // Same delete-then-append overwrite as the other packages, UTF-8 without a byte
                // order mark.
                System.IO.File.AppendAllText(smsPath, xmlDoc.InnerXml, smsUTF8);

                #endregion
            }
        }

        /// <summary>
        /// 标准化通话记录数据包
        /// </summary>
        /// <param name="sourceDirectoryPath"></param>
        /// <param name="destDirectoryPath"></param>
        static void CreateCallHistory(string sourceDirectoryPath, string destDirectoryPath, List<CallInfo> _listCallInfo)
        {
            // Writes call.dat only for a non-null, non-empty list.
            if (_listCallInfo != null && _listCallInfo.Count > 0)
            {
                XmlDocument xmlDoc = new XmlDocument();

                XmlDeclaration xmldecl = xmlDoc.CreateXmlDeclaration("1.0", "UTF-8", String.Empty);
                xmlDoc.AppendChild(xmldecl);

                XmlElement xmlRoot = xmlDoc.CreateElement("root");
                xmlDoc.AppendChild(xmlRoot);

                #region root

                XmlElement versionElem = xmlDoc.CreateElement("version");
                versionElem.InnerText = "1";
                xmlRoot.AppendChild(versionElem);

                XmlElement categoryElem = xmlDoc.CreateElement("category");
                categoryElem.InnerText = "11";
                xmlRoot.AppendChild(categoryElem);

                XmlElement itemsElem = xmlDoc.CreateElement("items");

                #endregion

                // Numbers the calls from 1 in list order for item 1 of each STRUCT.
                int i = 0;
                foreach (CallInfo info in _listCallInfo)
                {
                    i = i + 1;

#region item-1
                    XmlElement itemElem = xmlDoc.CreateElement("item");

                    XmlElement indexElem = xmlDoc.CreateElement("index");
                    // Each call is a STRUCT with index 0 holding serial 1, number 2, start time 3,
                    // type 4, duration 5 and a constant 0 as item 6.
                    indexElem.InnerText = "0";
                    itemElem.AppendChild(indexElem);

                    XmlElement typeElem = xmlDoc.CreateElement("type");
                    typeElem.InnerText = @"STRUCT";
                    itemElem.AppendChild(typeElem);

                    XmlElement itemsElem_1 = xmlDoc.CreateElement("items");

                    #region item2

                    XmlElement itemElem_2 = xmlDoc.CreateElement("item");

                    XmlElement indexElem_2 = xmlDoc.CreateElement("index");
                    indexElem_2.InnerText = "1";
                    itemElem_2.AppendChild(indexElem_2);

                    XmlElement typeElem_2 = xmlDoc.CreateElement("type");
                    typeElem_2.InnerText = @"INT";
                    itemElem_2.AppendChild(typeElem_2);

                    XmlElement dataElem_2 = xmlDoc.CreateElement("data");

                    XmlAttribute lengthElem_2 = xmlDoc.CreateAttribute("length");
                    lengthElem_2.Value = "4";
                    dataElem_2.Attributes.Append(lengthElem_2);

                    dataElem_2.InnerText = i.ToString();
                    itemElem_2.AppendChild(dataElem_2);

                    itemsElem_1.AppendChild(itemElem_2);

#endregion

#region item3

                    itemElem_2 = xmlDoc.CreateElement("item");

                    indexElem_2 = xmlDoc.CreateElement("index");
                    indexElem_2.InnerText = "2";
                    itemElem_2.AppendChild(indexElem_2);

                    typeElem_2 = xmlDoc.CreateElement("type");
                    typeElem_2.InnerText = @"STRING";
                    itemElem_2.AppendChild(typeElem_2);

                    dataElem_2 = xmlDoc.CreateElement("data");

                    lengthElem_2 = xmlDoc.CreateAttribute("length");
                    lengthElem_2.Value = GetUTF8StringLength(info.Number);
                    dataElem_2.Attributes.Append(lengthElem_2);

                    dataElem_2.InnerText = info.Number.ToString();
                    itemElem_2.AppendChild(dataElem_2);

                    itemsElem_1.AppendChild(itemElem_2);
#endregion

#region item4

                    itemElem_2 = xmlDoc.CreateElement("item");

                    indexElem_2 = xmlDoc.CreateElement("index");
                    indexElem_2.InnerText = "3";
                    itemElem_2.AppendChild(indexElem_2);

                    typeElem_2 = xmlDoc.CreateElement("type");
                    typeElem_2.InnerText = @"INT64";
                    itemElem_2.AppendChild(typeElem_2);

                    dataElem_2 = xmlDoc.CreateElement("data");

                    lengthElem_2 = xmlDoc.CreateAttribute("length");
                    lengthElem_2.Value = "8";
                    dataElem_2.Attributes.Append(lengthElem_2);
                    // Replaces StartTime in the caller's CallInfo with its UTC form. DateTime
                    // subtraction ignores Kind, so subtracting the plain epoch yields the call's
                    // Unix seconds.
                    info.StartTime = info.StartTime.ToUniversalTime();
                    TimeSpan sinceEpoch = info.StartTime - new DateTime(1970, 1, 1);
                    // Fractions of a second are cut off by the cast.
                    long timeLong = (long)sinceEpoch.TotalSeconds;


                    dataElem_2.InnerText = timeLong.ToString();

                    itemElem_2.AppendChild(dataElem_2);

                    itemsElem_1.AppendChild(itemElem_2);

#endregion

#region item5

                    itemElem_2 = xmlDoc.CreateElement("item");

                    indexElem_2 = xmlDoc.CreateElement("index");
                    indexElem_2.InnerText = "4";
                    itemElem_2.AppendChild(indexElem_2);

                    typeElem_2 = xmlDoc.CreateElement("type");
                    typeElem_2.InnerText = @"INT";
                    itemElem_2.AppendChild(typeElem_2);

                    dataElem_2 = xmlDoc.CreateElement("data");

                    lengthElem_2 = xmlDoc.CreateAttribute("length");
                    lengthElem_2.Value = "4";
                    dataElem_2.Attributes.Append(lengthElem_2);

                    // Output codes: incoming accepted 1, outgoing accepted 2, incoming missed 3,
                    // outgoing missed 4, and 0 for Unknown or any other value.
                    string callType = "0";
                    if (info.CallType == CallType.IN_ACCEPT)
                    {
                        callType = "1";//已接
                    }
                    else if (info.CallType == CallType.IN_MISSED)
                    {
                        callType = "3";
                    }
                    else if (info.CallType == CallType.OUT_ACCEPT)
                    {
                        callType = "2";//已拨
                    }
                    else if (info.CallType == CallType.OUT_MISSED)
                    {
                        callType = "4";
                    }


                    dataElem_2.InnerText = callType;
                    itemElem_2.AppendChild(dataElem_2);

                    itemsElem_1.AppendChild(itemElem_2);

#endregion

#region item6

                    itemElem_2 = xmlDoc.CreateElement("item");

                    indexElem_2 = xmlDoc.CreateElement("index");
                    indexElem_2.InnerText = "5";
                    itemElem_2.AppendChild(indexElem_2);

                    typeElem_2 = xmlDoc.CreateElement("type");
                    typeElem_2.InnerText = @"INT64";
                    itemElem_2.AppendChild(typeElem_2);

                    dataElem_2 = xmlDoc.CreateElement("data");

                    lengthElem_2 = xmlDoc.CreateAttribute("length");
                    lengthElem_2.Value = "8";
                    dataElem_2.Attributes.Append(lengthElem_2);

                    // Duration is truncated to whole seconds, so 61.9 seconds is written as 61.
                    dataElem_2.InnerText = ((long)info.Duration.TotalSeconds).ToString();
                    itemElem_2.AppendChild(dataElem_2);

                    itemsElem_1.AppendChild(itemElem_2);

#endregion

#region item7

                    itemElem_2 = xmlDoc.CreateElement("item");

                    indexElem_2 = xmlDoc.CreateElement("index");
                    indexElem_2.InnerText = "6";
                    itemElem_2.AppendChild(indexElem_2);

                    typeElem_2 = xmlDoc.CreateElement("type");
                    typeElem_2.InnerText = @"INT";
                    itemElem_2.AppendChild(typeElem_2);

                    dataElem_2 = xmlDoc.CreateElement("data");

                    lengthElem_2 = xmlDoc.CreateAttribute("length");
                    lengthElem_2.Value = "4";
                    dataElem_2.Attributes.Append(lengthElem_2);

                    // Item 6 is always the INT 0.
                    dataElem_2.InnerText = "0";
                    itemElem_2.AppendChild(dataElem_2);

                    itemsElem_1.AppendChild(itemElem_2);

#endregion

                    itemElem.AppendChild(itemsElem_1);

#endregion

                    itemsElem.AppendChild(itemElem);
                }

                xmlRoot.AppendChild(itemsElem);

#region call.dat

                string callPath = Path.Combine(destDirectoryPath, "call.dat");

                //先删除该文件，如果存在的话
                if (File.Exists(callPath))
                {
                    File.Delete(callPath);
                }

                UTF8Encoding callUTF8 = new UTF8Encoding(false);
                // Same delete-then-append overwrite, UTF-8 without a byte order mark.
                System.IO.File.AppendAllText(callPath, xmlDoc.InnerXml, callUTF8);

#endregion
            }
        }

        /// <summary>
        /// 标准化应用数据包
        /// </summary>
        /// <param name="sourceDirectoryPath"></param>
        /// <param name="destDirectoryPath"></param>
        static void CreateApplication(string sourceDirectoryPath, string destDirectoryPath, List<PackageInfo> _listPackageInfo)
        {
            // Writes app.dat only when at least one package was copied.
            if (_listPackageInfo != null && _listPackageInfo.Count > 0)
            {
                XmlDocument xmlDoc = new XmlDocument();

                XmlDeclaration xmldecl = xmlDoc.CreateXmlDeclaration("1.0", "UTF-8", String.Empty);
                xmlDoc.AppendChild(xmldecl);

                XmlElement xmlRoot = xmlDoc.CreateElement("root");
                xmlDoc.AppendChild(xmlRoot);

#region root

                XmlElement versionElem = xmlDoc.CreateElement("version");
                versionElem.InnerText = "1";
                xmlRoot.AppendChild(versionElem);

                XmlElement categoryElem = xmlDoc.CreateElement("category");
                // Category 31 equals the application module code written in backup.dat.
                categoryElem.InnerText = "31";
                xmlRoot.AppendChild(categoryElem);

                XmlElement itemsElem = xmlDoc.CreateElement("items");
                xmlRoot.AppendChild(itemsElem);

#endregion

#region items
                XmlElement itemElem = null;
                XmlElement indexElem = null;
                XmlElement typeElem = null;
                XmlElement itemsElem_1 = null;

                XmlElement itemElem_2 = null;
                XmlElement indexElem_2 = null;
                XmlElement typeElem_2 = null;
                XmlElement dataElem_2 = null;

                XmlAttribute lengthElem_2 = null;
                // Each package is a STRUCT with index 1 holding name 2, version 3 and apk path 4.
                // The element variables declared above are reassigned for every package, so each
                // STRUCT still gets new nodes.
                foreach (PackageInfo packageInfo in _listPackageInfo)
                {


                    #region item-1
                    itemElem = xmlDoc.CreateElement("item");

                    indexElem = xmlDoc.CreateElement("index");
                    indexElem.InnerText = "1";
                    itemElem.AppendChild(indexElem);

                    typeElem = xmlDoc.CreateElement("type");
                    typeElem.InnerText = @"STRUCT";
                    itemElem.AppendChild(typeElem);

                    itemsElem_1 = xmlDoc.CreateElement("items");

                    #region item2

                    itemElem_2 = xmlDoc.CreateElement("item");

                    indexElem_2 = xmlDoc.CreateElement("index");
                    indexElem_2.InnerText = "2";
                    itemElem_2.AppendChild(indexElem_2);

                    typeElem_2 = xmlDoc.CreateElement("type");
                    typeElem_2.InnerText = "STRING";
                    itemElem_2.AppendChild(typeElem_2);

                    dataElem_2 = xmlDoc.CreateElement("data");

                    lengthElem_2 = xmlDoc.CreateAttribute("length");
                    lengthElem_2.Value = GetUTF8StringLength(packageInfo.Name);
                    dataElem_2.Attributes.Append(lengthElem_2);

                    dataElem_2.InnerText = packageInfo.Name;
                    itemElem_2.AppendChild(dataElem_2);

                    itemsElem_1.AppendChild(itemElem_2);

                    #endregion

                    #region item3

                    itemElem_2 = xmlDoc.CreateElement("item");

                    indexElem_2 = xmlDoc.CreateElement("index");
                    indexElem_2.InnerText = "3";
                    itemElem_2.AppendChild(indexElem_2);

                    typeElem_2 = xmlDoc.CreateElement("type");
                    typeElem_2.InnerText = "STRING";
                    itemElem_2.AppendChild(typeElem_2);

                    dataElem_2 = xmlDoc.CreateElement("data");

                    lengthElem_2 = xmlDoc.CreateAttribute("length");
                    lengthElem_2.Value = GetUTF8StringLength(packageInfo.Version);
                    dataElem_2.Attributes.Append(lengthElem_2);

                    dataElem_2.InnerText = packageInfo.Version;
                    itemElem_2.AppendChild(dataElem_2);

                    itemsElem_1.AppendChild(itemElem_2);

                    #endregion

                    #region item4

                    itemElem_2 = xmlDoc.CreateElement("item");

                    indexElem_2 = xmlDoc.CreateElement("index");
                    indexElem_2.InnerText = "4";
                    itemElem_2.AppendChild(indexElem_2);

                    typeElem_2 = xmlDoc.CreateElement("type");
                    typeElem_2.InnerText = "STRING";
                    itemElem_2.AppendChild(typeElem_2);

                    dataElem_2 = xmlDoc.CreateElement("data");

                    lengthElem_2 = xmlDoc.CreateAttribute("length");
                    // The path is relative to the working folder, such as Applications\demo.apk,
                    // which is where Convert copied the file.
                    lengthElem_2.Value = GetUTF8StringLength(packageInfo.Path);
                    dataElem_2.Attributes.Append(lengthElem_2);

                    dataElem_2.InnerText = packageInfo.Path;
                    itemElem_2.AppendChild(dataElem_2);

                    itemsElem_1.AppendChild(itemElem_2);

                    #endregion

                    itemElem.AppendChild(itemsElem_1);
                    #endregion


                    itemsElem.AppendChild(itemElem);

                }
#endregion

#region app.dat
                string appPath = Path.Combine(destDirectoryPath, "app.dat");

                //先删除该文件，如果存在的话
                if (File.Exists(appPath))
                {
                    File.Delete(appPath);
                }

                UTF8Encoding appUTF8 = new UTF8Encoding(false);
                // Same delete-then-append overwrite as the other packages, UTF-8 without a byte
                // order mark.
                System.IO.File.AppendAllText(appPath, xmlDoc.InnerXml, appUTF8);
#endregion
            }
        }


        /// <summary>
        /// 标准化照片文件数据包
        /// </summary>
        /// <param name="sourceDirectoryPath"></param>
        /// <param name="destDirectoryPath"></param>
        /// <param name="targetDirectoryPath"></param>
        /// <param name="_dicBuckets"></param>
        internal static void CreatePhoto(string sourceDirectoryPath, string destDirectoryPath, string targetDirectoryPath, Dictionary<string, Bucket> _dicBuckets)
        {
            // Copies land in a picture folder under the working folder, while the paths recorded
            // in picture.dat point to a picture folder under the final folder passed as
            // targetDirectoryPath.
            string destPhotoPath = Path.Combine(destDirectoryPath, "picture");
            // targetDirectoryPath is reassigned to its picture subfolder; the caller's own string
            // is not changed.
            targetDirectoryPath = Path.Combine(targetDirectoryPath, "picture");

            // The picture folder is created even when there are no buckets, so it exists whenever
            // a camera file was read.
            if (!Directory.Exists(destPhotoPath))
            {
                Directory.CreateDirectory(destPhotoPath);
            }

            // With no buckets, no picture.dat is written.
            if (_dicBuckets.Count > 0)
            {
                #region Photo

                XmlDocument xmlDoc = new XmlDocument();

                XmlDeclaration xmldecl = xmlDoc.CreateXmlDeclaration("1.0", "UTF-8", String.Empty);
                xmlDoc.AppendChild(xmldecl);

                XmlElement xmlRoot = xmlDoc.CreateElement("root");
                xmlDoc.AppendChild(xmlRoot);

                #region root

                XmlElement versionElem = xmlDoc.CreateElement("version");
                versionElem.InnerText = "1";
                xmlRoot.AppendChild(versionElem);

                XmlElement categoryElem = xmlDoc.CreateElement("category");
                // Category 24 equals the photo module code written in backup.dat.
                categoryElem.InnerText = "24";
                xmlRoot.AppendChild(categoryElem);

                XmlElement itemsElem = xmlDoc.CreateElement("items");
                xmlRoot.AppendChild(itemsElem);

                #endregion

                XmlElement itemElem_1 = null;
                XmlElement indexElem_1 = null;
                XmlElement typeElem_1 = null;
                XmlElement itemsElem_1 = null;

                XmlElement itemElem_2 = null;
                XmlElement indexElem_2 = null;
                XmlElement typeElem_2 = null;
                XmlElement dataElem_2 = null;

                XmlElement itemsElem_2 = null;

                XmlElement itemElem_3 = null;
                XmlElement indexElem_3 = null;
                XmlElement typeElem_3 = null;

                XmlElement itemElem_4 = null;
                XmlElement indexElem_4 = null;
                XmlElement typeElem_4 = null;
                XmlElement dataElem_4 = null;

                XmlAttribute lengthElem_2 = null;
                XmlAttribute lengthElem_4 = null;

                // Each bucket becomes a STRUCT 2 holding kind 3, name 4, path 5 and a LIST 6 of
                // photo STRUCTs 7.
                foreach (string path in _dicBuckets.Keys)
                {
                    Bucket bucket = _dicBuckets[path];

                    itemElem_1 = xmlDoc.CreateElement("item");

                    indexElem_1 = xmlDoc.CreateElement("index");
                    indexElem_1.InnerText = "2";
                    itemElem_1.AppendChild(indexElem_1);

                    typeElem_1 = xmlDoc.CreateElement("type");
                    typeElem_1.InnerText = @"STRUCT";
                    itemElem_1.AppendChild(typeElem_1);

                    itemsElem_1 = xmlDoc.CreateElement("items");
                    itemElem_1.AppendChild(itemsElem_1);

                    #region item_1

                    itemElem_2 = xmlDoc.CreateElement("item");

                    indexElem_2 = xmlDoc.CreateElement("index");
                    indexElem_2.InnerText = "3";
                    itemElem_2.AppendChild(indexElem_2);

                    typeElem_2 = xmlDoc.CreateElement("type");
                    typeElem_2.InnerText = "INT";
                    itemElem_2.AppendChild(typeElem_2);

                    dataElem_2 = xmlDoc.CreateElement("data");

                    lengthElem_2 = xmlDoc.CreateAttribute("length");
                    lengthElem_2.Value = "4";
                    dataElem_2.Attributes.Append(lengthElem_2);

                    // Bucket kind by case-insensitive name: all gives 128, camera 1, video 4,
                    // anything else 0. A bucket from /sdcard/DCIM/Camera is therefore kind 1.
                    if (bucket.Name.ToLower() == "all")
                    {
                        dataElem_2.InnerText = "128";
                    }
                    else if (bucket.Name.ToLower() == "camera")
                    {
                        dataElem_2.InnerText = "1";
                    }
                    else if (bucket.Name.ToLower() == "video")
                    {
                        dataElem_2.InnerText = "4";
                    }
                    else
                    {
                        dataElem_2.InnerText = "0";
                    }

                    itemElem_2.AppendChild(dataElem_2);

                    itemsElem_1.AppendChild(itemElem_2);
                    #endregion

                    #region item_2

                    itemElem_2 = xmlDoc.CreateElement("item");

                    indexElem_2 = xmlDoc.CreateElement("index");
                    indexElem_2.InnerText = "4";
                    itemElem_2.AppendChild(indexElem_2);

                    typeElem_2 = xmlDoc.CreateElement("type");
                    typeElem_2.InnerText = "STRING";
                    itemElem_2.AppendChild(typeElem_2);

                    dataElem_2 = xmlDoc.CreateElement("data");

                    lengthElem_2 = xmlDoc.CreateAttribute("length");
                    dataElem_2.Attributes.Append(lengthElem_2);
                    // The length attribute is appended before its value is set; it is the same
                    // attribute object, so the value still appears in the output.
                    lengthElem_2.Value = GetUTF8StringLength(bucket.Name);
                    dataElem_2.InnerText = bucket.Name;

                    itemElem_2.AppendChild(dataElem_2);

                    itemsElem_1.AppendChild(itemElem_2);
                    #endregion

                    #region item_3

                    itemElem_2 = xmlDoc.CreateElement("item");

                    indexElem_2 = xmlDoc.CreateElement("index");
                    indexElem_2.InnerText = "5";
                    itemElem_2.AppendChild(indexElem_2);

                    typeElem_2 = xmlDoc.CreateElement("type");
                    typeElem_2.InnerText = "STRING";
                    itemElem_2.AppendChild(typeElem_2);

                    dataElem_2 = xmlDoc.CreateElement("data");

                    lengthElem_2 = xmlDoc.CreateAttribute("length");
                    dataElem_2.Attributes.Append(lengthElem_2);
                    lengthElem_2.Value = GetUTF8StringLength(bucket.Path);
                    dataElem_2.InnerText = bucket.Path;

                    itemElem_2.AppendChild(dataElem_2);

                    itemsElem_1.AppendChild(itemElem_2);
                    #endregion

                    #region item_4

                    itemElem_2 = xmlDoc.CreateElement("item");

                    indexElem_2 = xmlDoc.CreateElement("index");
                    indexElem_2.InnerText = "6";
                    itemElem_2.AppendChild(indexElem_2);

                    typeElem_2 = xmlDoc.CreateElement("type");
                    typeElem_2.InnerText = "LIST";
                    itemElem_2.AppendChild(typeElem_2);

                    itemsElem_2 = xmlDoc.CreateElement("items");
                    itemElem_2.AppendChild(itemsElem_2);

#region sub

                    if (bucket != null)
                    {
                        // Each photo STRUCT 7 holds file name 10, device path 11, copied path 12
                        // and byte size 13, and joins the list only if its copy succeeded.
                        foreach (Photo photo in bucket.Photos)
                        {

                            itemElem_3 = xmlDoc.CreateElement("item");

                            indexElem_3 = xmlDoc.CreateElement("index");
                            indexElem_3.InnerText = "7";
                            itemElem_3.AppendChild(indexElem_3);

                            typeElem_3 = xmlDoc.CreateElement("type");
                            typeElem_3.InnerText = @"STRUCT";
                            itemElem_3.AppendChild(typeElem_3);

                            XmlElement items_3 = xmlDoc.CreateElement("items");
                            itemElem_3.AppendChild(items_3);


                            itemElem_4 = xmlDoc.CreateElement("item");

                            indexElem_4 = xmlDoc.CreateElement("index");
                            indexElem_4.InnerText = "10";
                            itemElem_4.AppendChild(indexElem_4);

                            typeElem_4 = xmlDoc.CreateElement("type");
                            typeElem_4.InnerText = "STRING";
                            itemElem_4.AppendChild(typeElem_4);

                            dataElem_4 = xmlDoc.CreateElement("data");

                            lengthElem_4 = xmlDoc.CreateAttribute("length");
                            // The file name is the part of the local path after its last
                            // backslash.
                            string fileName = photo.LocalPath.Substring(photo.LocalPath.LastIndexOf("\\") + 1);
                            lengthElem_4.Value = GetUTF8StringLength(fileName);
                            dataElem_4.Attributes.Append(lengthElem_4);
                            dataElem_4.InnerText = fileName;

                            itemElem_4.AppendChild(dataElem_4);

                            items_3.AppendChild(itemElem_4);


                            itemElem_4 = xmlDoc.CreateElement("item");

                            indexElem_4 = xmlDoc.CreateElement("index");
                            indexElem_4.InnerText = "11";
                            itemElem_4.AppendChild(indexElem_4);

                            typeElem_4 = xmlDoc.CreateElement("type");
                            typeElem_4.InnerText = "STRING";
                            itemElem_4.AppendChild(typeElem_4);

                            dataElem_4 = xmlDoc.CreateElement("data");

                            lengthElem_4 = xmlDoc.CreateAttribute("length");
                            // The device path is written unchanged, with its forward slashes, as
                            // item 11.
                            string devicePath = photo.DevicePath;
                            lengthElem_4.Value = GetUTF8StringLength(devicePath);
                            dataElem_4.Attributes.Append(lengthElem_4);
                            dataElem_4.InnerText = devicePath;

                            itemElem_4.AppendChild(dataElem_4);

                            items_3.AppendChild(itemElem_4);

                            #region download photo

                            itemElem_4 = xmlDoc.CreateElement("item");

                            indexElem_4 = xmlDoc.CreateElement("index");
                            indexElem_4.InnerText = "12";
                            itemElem_4.AppendChild(indexElem_4);

                            typeElem_4 = xmlDoc.CreateElement("type");
                            typeElem_4.InnerText = "STRING";
                            itemElem_4.AppendChild(typeElem_4);

                            dataElem_4 = xmlDoc.CreateElement("data");

                            lengthElem_4 = xmlDoc.CreateAttribute("length");
                            // Device slashes become backslashes, so "/sdcard/DCIM/Camera/a.jpg"
                            // becomes "\sdcard\DCIM\Camera\a.jpg", which is then placed after the
                            // braced GUID.
                            devicePath = devicePath.Replace("/", "\\");

                            // A new GUID per photo gives each copy its own folder, such as
                            // picture\{guid}\sdcard\DCIM\Camera\a.jpg, so identical device paths
                            // do not overwrite each other.
                            string guid = Guid.NewGuid().ToString();
                            string destPath = Path.Combine(destPhotoPath, "{" + guid + "}" + devicePath);
                            // Skips the photo when either resolved path lies outside its folder.
                            // The half-built STRUCT is simply dropped, because it is only attached
                            // at the end of the loop body.
                            if (!IsPathInside(destPhotoPath, destPath) || !IsPathInside(sourceDirectoryPath, photo.LocalPath))
                            {
                                continue;
                            }
                            // Creates the nested folders that mirror the device path before
                            // copying into them.
                            if (!Directory.Exists(destPath.Substring(0, destPath.LastIndexOf("\\"))))
                            {
                                Directory.CreateDirectory(destPath.Substring(0, destPath.LastIndexOf("\\")));
                            }

                            // A copy that reports failure also skips the photo, leaving no entry
                            // for it in picture.dat.
                            if (!FileCopyByStream(photo.LocalPath, destPath))
                            {
                                continue;
                            }
                            // The recorded path uses the same GUID and device path under the final
                            // folder, for example the final folder's
                            // picture\{guid}\sdcard\DCIM\Camera\a.jpg.
                            string targetPath = Path.Combine(targetDirectoryPath, "{" + guid + "}" + devicePath);
                            lengthElem_4.Value = GetUTF8StringLength(targetPath);
                            dataElem_4.Attributes.Append(lengthElem_4);
                            dataElem_4.InnerText = targetPath;

                            itemElem_4.AppendChild(dataElem_4);

                            items_3.AppendChild(itemElem_4);
#endregion

#region file length

                            itemElem_4 = xmlDoc.CreateElement("item");

                            indexElem_4 = xmlDoc.CreateElement("index");
                            indexElem_4.InnerText = "13";
                            itemElem_4.AppendChild(indexElem_4);

                            typeElem_4 = xmlDoc.CreateElement("type");
                            typeElem_4.InnerText = "INT64";
                            itemElem_4.AppendChild(typeElem_4);

                            dataElem_4 = xmlDoc.CreateElement("data");

                            lengthElem_4 = xmlDoc.CreateAttribute("length");
                            lengthElem_4.Value = "8";
                            dataElem_4.Attributes.Append(lengthElem_4);

                            // The size is read from the source file, which the copy above has just
                            // reproduced.
                            FileInfo fileInfo = new FileInfo(photo.LocalPath);
                            dataElem_4.InnerText = fileInfo.Length.ToString();

                            itemElem_4.AppendChild(dataElem_4);
                            items_3.AppendChild(itemElem_4);
#endregion

                            // Attaching the STRUCT here, after every field, is what lets the
                            // continue statements above drop a photo without leaving partial
                            // nodes.
                            itemsElem_2.AppendChild(itemElem_3);
                        }


                        // A bucket whose photos were all skipped still appears, with an empty
                        // photo list.
                        itemElem_2.AppendChild(itemsElem_2);
                        itemElem_1.AppendChild(itemElem_2);

                        // Each bucket STRUCT joins the root items only after its photo list is
                        // complete.
                        itemsElem.AppendChild(itemElem_1);

                    }

#endregion

#endregion
                }
#endregion

                #region picture.dat

                string picturePath = Path.Combine(destDirectoryPath, "picture.dat");

                //如果存在，直接删除之
                if (File.Exists(picturePath))
                {
                    File.Delete(picturePath);
                }

                UTF8Encoding photoUTF8 = new UTF8Encoding(false);
                System.IO.File.AppendAllText(picturePath, xmlDoc.InnerXml, photoUTF8);

                #endregion
            }
        }

        /// <summary>
        /// 标准化音乐文件数据包
        /// </summary>
        /// <param name="sourceDirectoryPath"></param>
        /// <param name="destDirectoryPath"></param>
        /// <param name="_listMusicInfo"></param>
        static void CreateMusic(string sourceDirectoryPath, string destDirectoryPath, List<MusicInfo> _listMusicInfo)
        {
            // The Music folder under the working folder is created even for an empty list.
            string destMusicPath = Path.Combine(destDirectoryPath, "Music");

            if (!Directory.Exists(destMusicPath))
            {
                Directory.CreateDirectory(destMusicPath);
            }

            // No music.dat is written for a null or empty list.
            if (_listMusicInfo != null && _listMusicInfo.Count > 0)
            {
                XmlDocument xmlDoc = new XmlDocument();

                XmlDeclaration xmldecl = xmlDoc.CreateXmlDeclaration("1.0", "UTF-8", String.Empty);
                xmlDoc.AppendChild(xmldecl);

                XmlElement xmlRoot = xmlDoc.CreateElement("root");
                xmlDoc.AppendChild(xmlRoot);

                #region root

                XmlElement versionElem = xmlDoc.CreateElement("version");
                versionElem.InnerText = "1";
                xmlRoot.AppendChild(versionElem);

                XmlElement categoryElem = xmlDoc.CreateElement("category");
                // Category 11 here, and the root holds a single LIST item 6 of STRUCT 7 entries
                // with device path 8, copied path 9, size 10 and id 11.
                categoryElem.InnerText = "11";
                xmlRoot.AppendChild(categoryElem);

                XmlElement itemsElem = xmlDoc.CreateElement("items");
                xmlRoot.AppendChild(itemsElem);

                #endregion

                XmlElement itemElem = xmlDoc.CreateElement("item");
                itemsElem.AppendChild(itemElem);

                XmlElement indexElem = xmlDoc.CreateElement("index");
                indexElem.InnerText = "6";
                itemElem.AppendChild(indexElem);

                XmlElement typeElem = xmlDoc.CreateElement("type");
                typeElem.InnerText = "LIST";
                itemElem.AppendChild(typeElem);

                XmlElement musicItems = xmlDoc.CreateElement("items");
                itemElem.AppendChild(musicItems);

                foreach (MusicInfo music in _listMusicInfo)
                {
                    // Builds the copy path as Music\{guid} followed by the device path with
                    // backslashes, the same nesting scheme as for photos.
                    string devicePath = music.DevicePath.Replace("/", "\\");
                    string guid = Guid.NewGuid().ToString();
                    string destPath = Path.Combine(destMusicPath, "{" + guid + "}" + devicePath);
                    // The source is the stored relative local path with its slashes turned,
                    // appended to the source folder; Convert has already dropped entries whose
                    // file does not exist.
                    string sourcePath = sourceDirectoryPath + music.LocalPath.Replace("/", "\\");
                    // Tracks that fail either containment check are skipped before any XML is
                    // created for them.
                    if (!IsPathInside(destMusicPath, destPath) || !IsPathInside(sourceDirectoryPath, sourcePath))
                    {
                        continue;
                    }

                    // Unlike photos, the STRUCT is attached at once, so a later failure has to
                    // remove it explicitly.
                    XmlElement itemElem_1 = xmlDoc.CreateElement("item");
                    musicItems.AppendChild(itemElem_1);

                    XmlElement indexElem_1 = xmlDoc.CreateElement("index");
                    indexElem_1.InnerText = "7";
                    itemElem_1.AppendChild(indexElem_1);

                    XmlElement typeElem_1 = xmlDoc.CreateElement("type");
                    typeElem_1.InnerText = @"STRUCT";
                    itemElem_1.AppendChild(typeElem_1);

                    XmlElement itemsElem_1 = xmlDoc.CreateElement("items");
                    itemElem_1.AppendChild(itemsElem_1);

                    #region device path

                    XmlElement itemElem_2 = xmlDoc.CreateElement("item");
                    itemsElem_1.AppendChild(itemElem_2);

                    XmlElement indexElem_2 = xmlDoc.CreateElement("index");
                    indexElem_2.InnerText = "8";
                    itemElem_2.AppendChild(indexElem_2);

                    XmlElement typeElem_2 = xmlDoc.CreateElement("type");
                    typeElem_2.InnerText = "STRING";
                    itemElem_2.AppendChild(typeElem_2);

                    XmlElement dataElem_2 = xmlDoc.CreateElement("data");

                    XmlAttribute lengthElem_2 = xmlDoc.CreateAttribute("length");
                    // Item 8 holds the device path with its original forward slashes.
                    lengthElem_2.Value = GetUTF8StringLength(music.DevicePath);
                    dataElem_2.Attributes.Append(lengthElem_2);

                    dataElem_2.InnerText = music.DevicePath;
                    itemElem_2.AppendChild(dataElem_2);

                    #endregion

                    #region copy music

                    itemElem_2 = xmlDoc.CreateElement("item");
                    itemsElem_1.AppendChild(itemElem_2);

                    indexElem_2 = xmlDoc.CreateElement("index");
                    indexElem_2.InnerText = "9";
                    itemElem_2.AppendChild(indexElem_2);

                    typeElem_2 = xmlDoc.CreateElement("type");
                    typeElem_2.InnerText = "STRING";
                    itemElem_2.AppendChild(typeElem_2);

                    dataElem_2 = xmlDoc.CreateElement("data");

                    lengthElem_2 = xmlDoc.CreateAttribute("length");

                    // Folders are created before the copy, so a failed copy leaves them in place.
                    if (!Directory.Exists(destPath.Substring(0, destPath.LastIndexOf("\\"))))
                    {
                        Directory.CreateDirectory(destPath.Substring(0, destPath.LastIndexOf("\\")));
                    }

                    if (!FileCopyByStream(sourcePath, destPath))
                    {
                        // Removes the already attached STRUCT so a track that could not be copied
                        // leaves no entry.
                        musicItems.RemoveChild(itemElem_1);
                        continue;
                    }

                    // Records a path relative to the working folder, such as
                    // Music\{guid}\music\song.mp3, unlike the photo entries, which record paths
                    // under the final folder.
                    string targetPath = Path.Combine("Music", "{" + guid + "}" + devicePath);
                    lengthElem_2.Value = GetUTF8StringLength(targetPath);
                    dataElem_2.Attributes.Append(lengthElem_2);

                    dataElem_2.InnerText = targetPath;
                    itemElem_2.AppendChild(dataElem_2);

                    #endregion

                    #region music size

                    itemElem_2 = xmlDoc.CreateElement("item");
                    itemsElem_1.AppendChild(itemElem_2);

                    indexElem_2 = xmlDoc.CreateElement("index");
                    indexElem_2.InnerText = "10";
                    itemElem_2.AppendChild(indexElem_2);

                    typeElem_2 = xmlDoc.CreateElement("type");
                    typeElem_2.InnerText = "INT64";
                    itemElem_2.AppendChild(typeElem_2);

                    dataElem_2 = xmlDoc.CreateElement("data");

                    lengthElem_2 = xmlDoc.CreateAttribute("length");
                    lengthElem_2.Value = "8";
                    dataElem_2.Attributes.Append(lengthElem_2);

                    // Size and id are the raw JSON strings, written as they are into the INT64 and
                    // INT items.
                    dataElem_2.InnerText = music.MusicSize;
                    itemElem_2.AppendChild(dataElem_2);

                    #endregion

                    #region music id

                    itemElem_2 = xmlDoc.CreateElement("item");
                    itemsElem_1.AppendChild(itemElem_2);

                    indexElem_2 = xmlDoc.CreateElement("index");
                    indexElem_2.InnerText = "11";
                    itemElem_2.AppendChild(indexElem_2);

                    typeElem_2 = xmlDoc.CreateElement("type");
                    typeElem_2.InnerText = "INT";
                    itemElem_2.AppendChild(typeElem_2);

                    dataElem_2 = xmlDoc.CreateElement("data");

                    lengthElem_2 = xmlDoc.CreateAttribute("length");
                    lengthElem_2.Value = "4";
                    dataElem_2.Attributes.Append(lengthElem_2);

                    dataElem_2.InnerText = music.MusicID;
                    itemElem_2.AppendChild(dataElem_2);

                    #endregion
                }

                #region music.dat

                // Saved through an XmlWriter instead of AppendAllText: XmlWriter.Create overwrites
                // any existing file, so no delete is needed, and UTF8Encoding(false) keeps the
                // byte order mark out.
                XmlWriterSettings musicSettings = new XmlWriterSettings();
                musicSettings.Encoding = new UTF8Encoding(false);

                using (XmlWriter musicWriter = XmlWriter.Create(Path.Combine(destDirectoryPath, "music.dat"), musicSettings))
                {
                    // Disposing the writer at the end of the using block flushes and closes
                    // music.dat.
                    xmlDoc.Save(musicWriter);
                }

                #endregion
            }
        }

        /// <summary>
        /// A device folder and the photos found in it. Convert fills Name and Path from the folder
        /// path and adds photos; CreatePhoto reads them back.
        /// </summary>
        internal class Bucket
        {
            string name;
            string path;
            /// <summary>
            /// Created together with the bucket and exposed without a setter, so callers add to
            /// this same list.
            /// </summary>
            List<Photo> photos = new List<Photo>();

            public Bucket() { }
            public String Name
            {
                get { return name; }
                set { name = value; }
            }
            public String Path
            {
                get { return path; }
                set { path = value; }
            }
            public List<Photo> Photos
            {
                get { return photos; }
            }
        }
        /// <summary>
        /// One photo: its path on the device and the absolute path of its backed-up file under the
        /// source folder.
        /// </summary>
        internal class Photo
        {
            string devicePath;
            string localPath;

            public Photo() { }
            public String DevicePath
            {
                get { return devicePath; }
                set { devicePath = value; }
            }
            public String LocalPath
            {
                get { return localPath; }
                set { localPath = value; }
            }
        }

        /// <summary>
        /// One music entry as read from the JSON, with all four values kept as strings.
        /// </summary>
        class MusicInfo
        {
            public MusicInfo() { }

            public string DevicePath { get; set; }
            public string LocalPath { get; set; }
            public string MusicSize { get; set; }
            public string MusicID { get; set; }
        }
    }
}
