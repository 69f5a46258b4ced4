/*
 * Builds the note, SMS, photo, theme and wallpaper parts of a converted backup from the folders
 * under sourceDirectoryPath. Notes and plain file lists are turned into .dat files here:
 * CreateDatDocument makes a root with version, category and an items element, and AppendDatItem
 * nests item elements under it, returning the container that the next fields go into. SMS records
 * and photo albums are only gathered here and then handed to BaiduBackupInfoConverter, which
 * writes them. Files that CheckFileExtensionAvailable rejects are never copied, and rejected
 * photos are tallied in modelAdjustCount.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using BackupInfoParse.Helper;

namespace BackupInfoParse
{
    public partial class BackupInfoConverter
    {
        /// <summary>
        /// Reads note\note.dat and writes note.dat with one STRUCT per note: its number, title,
        /// content, and creation and modification times in seconds since 1970.
        /// </summary>
        private static void CreateNote(string sourceDirectoryPath, string destDirectoryPath, BackupRestoreInfo info, BackupRestoreItem backupitem)
        {
            // When LoadFile gives null or an empty list, the method returns without writing
            // note.dat at all.
            List<IOSNote> notes = NoteHelper.LoadFile(Path.Combine(sourceDirectoryPath, @"note\note.dat"));
            if (notes != null && notes.Count > 0)
            {
                XmlElement items;
                XmlDocument doc = CreateDatDocument("11", out items);
                int noteIndex = 0;
                foreach (IOSNote note in notes)
                {
                    // The counter is raised before its first use, so the first note gets number 1,
                    // the second 2, and so on.
                    noteIndex++;
                    // Each note is one STRUCT whose fields carry the indexes 1 to 5 inside it.
                    XmlElement fields = AppendDatItem(items, "0", "STRUCT", null, null);
                    AppendDatItem(fields, "1", "INT", "4", noteIndex.ToString());
                    AppendDatItem(fields, "2", "STRING", GetUTF8StringLength(note.Title), note.Title);
                    AppendDatItem(fields, "3", "STRING", GetUTF8StringLength(note.Content), note.Content);
                    // The long cast drops fractions of a second, so a CreateTime of 1970-01-02
                    // 00:00:30.7 gives 86430; the DateTime Kind is not looked at, so the ticks are
                    // subtracted as they stand.
                    AppendDatItem(fields, "4", "INT64", "8", ((long)(note.CreateTime - new DateTime(1970, 1, 1, 0, 0, 0)).TotalSeconds).ToString());
                    AppendDatItem(fields, "5", "INT64", "8", ((long)(note.ModifyTime - new DateTime(1970, 1, 1, 0, 0, 0)).TotalSeconds).ToString());
                }
                // UTF8Encoding(false) writes no byte order mark; InnerXml already starts with the
                // XML declaration made by CreateDatDocument.
                File.WriteAllText(Path.Combine(destDirectoryPath, "note.dat"), doc.InnerXml, new UTF8Encoding(false));
            }
        }

        /// <summary>
        /// Reads sms\sms.dat and writes sms.dat in the same layout as a package.json backup.
        /// </summary>
        private static void CreateSMS(string sourceDirectoryPath, string destDirectoryPath, BackupRestoreItem backupitem)
        {
            // LoadFile returns an empty list rather than null when the file is missing, so the
            // converter below always gets a list.
            List<SmsInfo> smsInfos = SmsHelper.LoadFile(Path.Combine(sourceDirectoryPath, @"sms\sms.dat"));
            BaiduBackupInfoConverter.CreateSMS(sourceDirectoryPath, destDirectoryPath, smsInfos);
        }

        /// <summary>
        /// Each folder under photo is an album, its files the photos; picture.dat and the copies
        /// under picture\ are written as for a package.json backup. Files that
        /// filterFileExtension turns away are counted under 24, the photo category.
        /// </summary>
        private static void CreatePhoto(string sourceDirectoryPath, string destDirectoryPath, string targetDirectoryPath, BackupRestoreInfo info, BackupRestoreItem backupitem)
        {
            string photoPath = Path.Combine(sourceDirectoryPath, "photo");
            // Buckets are keyed by their device path, such as /Camera for a folder named Camera.
            Dictionary<string, BaiduBackupInfoConverter.Bucket> buckets = new Dictionary<string, BaiduBackupInfoConverter.Bucket>();
            if (Directory.Exists(photoPath))
            {
                // Only the direct subfolders of photo are read as albums; loose files in photo
                // itself and folders nested inside an album are not looked at.
                foreach (DirectoryInfo album in new DirectoryInfo(photoPath).GetDirectories())
                {
                    BaiduBackupInfoConverter.Bucket bucket = new BaiduBackupInfoConverter.Bucket();
                    bucket.Name = album.Name;
                    bucket.Path = "/" + album.Name;
                    foreach (FileInfo file in album.GetFiles())
                    {
                        if (!CheckFileExtensionAvailable(file.Extension))
                        {
                            // Adds one to the count under key 24, starting it at 1 when the key is
                            // not yet there.
                            modelAdjustCount[24] = modelAdjustCount.ContainsKey(24) ? modelAdjustCount[24] + 1 : 1;
                            continue;
                        }
                        BaiduBackupInfoConverter.Photo photo = new BaiduBackupInfoConverter.Photo();
                        photo.DevicePath = bucket.Path + "/" + file.Name;
                        // LocalPath is the source file's full path, built with backslashes from
                        // the album and file names.
                        photo.LocalPath = sourceDirectoryPath + "\\photo\\" + album.Name + "\\" + file.Name;
                        bucket.Photos.Add(photo);
                    }
                    // An album is added even when none of its files passed the filter; folder
                    // names are unique within one directory, so Add never meets a duplicate key.
                    buckets.Add(bucket.Path, bucket);
                }
            }
            // This runs even when there is no photo folder, and then it gets an empty dictionary.
            BaiduBackupInfoConverter.CreatePhoto(sourceDirectoryPath, destDirectoryPath, targetDirectoryPath, buckets);
        }

        private static void CreateThemes(string sourceDirectoryPath, string destDirectoryPath, BackupRestoreInfo info, BackupRestoreItem backupitem)
        {
            CreateFileList(Path.Combine(sourceDirectoryPath, "themes"), destDirectoryPath, "Themes", "themes.dat");
        }

        private static void CreateWallPaper(string sourceDirectoryPath, string destDirectoryPath, string targetDirectoryPath, BackupRestoreInfo info, BackupRestoreItem backupitem)
        {
            CreateFileList(Path.Combine(sourceDirectoryPath, "wallpaper"), destDirectoryPath, "WallPaper", "wallpaper.dat");
        }

        /// <summary>
        /// Copies each file of sourceFolder that filterFileExtension lets through into
        /// folderName\&lt;guid&gt; under destDirectoryPath, and lists them in datName in the layout
        /// of music.dat: the copy's path and the file's size.
        /// </summary>
        private static void CreateFileList(string sourceFolder, string destDirectoryPath, string folderName, string datName)
        {
            // Without the folder no .dat file is written; with the folder but no acceptable file,
            // a .dat with an empty LIST is still written.
            if (!Directory.Exists(sourceFolder))
            {
                return;
            }
            XmlElement items;
            XmlDocument doc = CreateDatDocument("11", out items);
            // A single LIST item holds one STRUCT per copied file.
            XmlElement files = AppendDatItem(items, "6", "LIST", null, null);
            foreach (FileInfo file in new DirectoryInfo(sourceFolder).GetFiles())
            {
                if (CheckFileExtensionAvailable(file.Extension))
                {
                    // Each file goes into its own new GUID folder, so two sources with the same
                    // name never overwrite each other; the relative path, such as
                    // Themes\<guid>\a.png, is what gets stored.
                    string extendPath = Path.Combine(Path.Combine(folderName, Guid.NewGuid().ToString()), file.Name);
                    string copyPath = Path.Combine(destDirectoryPath, extendPath);
                    // The GUID folder must exist before FileCopyByStream writes into it.
                    Directory.CreateDirectory(Path.GetDirectoryName(copyPath));
                    FileCopyByStream(file.FullName, copyPath);
                    XmlElement fields = AppendDatItem(files, "7", "STRUCT", null, null);
                    // An empty string still gets a data element, here with length "0", because
                    // AppendDatItem only builds a container for null text.
                    AppendDatItem(fields, "8", "STRING", "0", "");
                    AppendDatItem(fields, "9", "STRING", GetUTF8StringLength(extendPath), extendPath);
                    // The length attribute for the size is the number of its decimal digits, so a
                    // file of 12345 bytes gets length "5".
                    AppendDatItem(fields, "10", "INT64", file.Length.ToString().Length.ToString(), file.Length.ToString());
                    AppendDatItem(fields, "11", "INT", "0", "");
                }
            }
            File.WriteAllText(Path.Combine(destDirectoryPath, datName), doc.InnerXml, new UTF8Encoding(false));
        }

        /// <summary>
        /// Copies the files of source first and then recurses into each subfolder, mirroring the
        /// whole tree under destPath; CreateDirectory leaves an existing destination in place.
        /// </summary>
        private static void CopyDirectory(DirectoryInfo source, string destPath)
        {
            Directory.CreateDirectory(destPath);
            foreach (FileInfo file in source.GetFiles())
            {
                FileCopyByStream(file.FullName, Path.Combine(destPath, file.Name));
            }
            foreach (DirectoryInfo directory in source.GetDirectories())
            {
                CopyDirectory(directory, Path.Combine(destPath, directory.Name));
            }
        }

        /// <summary>
        /// A .dat document: root with version 1 and the given category, and its items, returned
        /// in items.
        /// </summary>
        private static XmlDocument CreateDatDocument(string category, out XmlElement items)
        {
            XmlDocument doc = new XmlDocument();
            // With an empty standalone argument the declaration is written without a standalone
            // attribute.
            doc.AppendChild(doc.CreateXmlDeclaration("1.0", "UTF-8", string.Empty));
            XmlElement root = doc.CreateElement("root");
            doc.AppendChild(root);
            XmlElement version = doc.CreateElement("version");
            version.InnerText = "1";
            root.AppendChild(version);
            XmlElement categoryElement = doc.CreateElement("category");
            categoryElement.InnerText = category;
            root.AppendChild(categoryElement);
            // The root holds version, category and items in that order, and callers fill the items
            // element returned through the out parameter.
            items = doc.CreateElement("items");
            root.AppendChild(items);
            return doc;
        }

        /// <summary>
        /// Appends an item with its index and type: a STRUCT or LIST (text null) gets an items
        /// element, which is returned; a value gets a data element with its length.
        /// </summary>
        private static XmlElement AppendDatItem(XmlElement parent, string index, string type, string length, string text)
        {
            // The parent must belong to a document, because every new element is created through
            // its OwnerDocument.
            XmlDocument doc = parent.OwnerDocument;
            XmlElement item = doc.CreateElement("item");
            // The item is attached before its children are made, so siblings keep the order of the
            // calls.
            parent.AppendChild(item);
            XmlElement indexElement = doc.CreateElement("index");
            indexElement.InnerText = index;
            item.AppendChild(indexElement);
            XmlElement typeElement = doc.CreateElement("type");
            typeElement.InnerText = type;
            item.AppendChild(typeElement);
            // Null text alone decides between a container and a value: STRUCT and LIST calls pass
            // null and get an empty items element, and their length argument is ignored.
            XmlElement content = doc.CreateElement(text == null ? "items" : "data");
            if (text != null)
            {
                content.SetAttribute("length", length);
                content.InnerText = text;
            }
            item.AppendChild(content);
            // Returning the items or data element lets a caller nest fields under a STRUCT or LIST
            // it has just added.
            return content;
        }
    }
}
