/*
 * Converts a backup's music files and its ringtone and notification files into a destination
 * folder layout, with an XML descriptor for each group. Each method scans its source folder and
 * keeps the files whose extension CheckFileExtensionAvailable accepts. It gives every kept file
 * its own new GUID folder under the destination, writes the descriptor (music.dat or ring.dat)
 * that lists each file's relative path, and only then copies the files with FileCopyByStream. Both
 * descriptors nest item elements, each with an index and a type name, and each leaf has a data
 * element with a length attribute. The two methods share no state, only the destination root
 * passed in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Xml;
using Newtonsoft.Json;

namespace BackupInfoParse
{
    public partial class BackupInfoConverter
    {
        private static void CreateMedia(string sourceDirectoryPath, string destDirectoryPath, BackupRestoreItem backupitem)
        {
            // The backslash in these literals makes the subpaths Windows-style, matching how
            // Path.Combine joins them on Windows.
            string mediamusicPath = Path.Combine(sourceDirectoryPath, @"media\music");
            string mediaDestPath = Path.Combine(destDirectoryPath, @"Music");
            // The Music folder is created even when no file qualifies, so an empty source still
            // leaves an empty folder and a descriptor with an empty list.
            if (!Directory.Exists(mediaDestPath))
                Directory.CreateDirectory(mediaDestPath);

            // GetFiles without a pattern returns only files directly in media\music, so subfolders
            // are not scanned. A missing source folder throws DirectoryNotFoundException before
            // any descriptor is written.
            DirectoryInfo finfo = new DirectoryInfo(mediamusicPath);
            FileInfo[] finfolist = finfo.GetFiles();


            List<FileInfoModel> fileItems = new List<FileInfoModel>();
            for (int i = 0; i < finfolist.Length; i++)
            {
                FileInfo tmpInfo = finfolist[i];
                if (CheckFileExtensionAvailable(tmpInfo.Extension))
                {
                    // A new GUID folder per file means files that share a name still land in
                    // separate folders, so one copy cannot overwrite another.
                    string dirPath = Path.Combine("Music", System.Guid.NewGuid().ToString());
                    string extendPath = Path.Combine(dirPath, tmpInfo.Name);
                    // For example, destination "D:\out" and file "a.mp3" give extendPath
                    // "Music\<guid>\a.mp3" and copyPath "D:\out\Music\<guid>\a.mp3". Only the full
                    // copyPath is stored, and the relative form is rebuilt later.
                    string copyPath = Path.Combine(destDirectoryPath, extendPath);

                    FileInfoModel model = new FileInfoModel();
                    model.FileInfo = tmpInfo;
                    model.CopyPath = copyPath;
                    fileItems.Add(model);
                }
            }

            // Root layout: version 1, category 11, then an items element whose children carry the
            // actual entries.
            XmlDocument doc = new XmlDocument();
            XmlDeclaration xmldecl;

            xmldecl = doc.CreateXmlDeclaration("1.0", "UTF-8", string.Empty);
            doc.AppendChild(xmldecl);

            XmlElement root = doc.CreateElement("root");
            doc.AppendChild(root);

            XmlElement version = doc.CreateElement("version");
            version.InnerText = "1";
            root.AppendChild(version);

            XmlElement category = doc.CreateElement("category");
            category.InnerText = "11";
            root.AppendChild(category);

            XmlElement items = doc.CreateElement("items");
            root.AppendChild(items);

            // This single LIST entry is the container for every file's STRUCT. It is written even
            // when fileItems is empty.
            XmlElement itemMusic = doc.CreateElement("item");
            items.AppendChild(itemMusic);

            XmlElement itemMusicIndex = doc.CreateElement("index");
            itemMusicIndex.InnerText = "6";
            itemMusic.AppendChild(itemMusicIndex);

            XmlElement itemMusicType = doc.CreateElement("type");
            itemMusicType.InnerText = "LIST";
            itemMusic.AppendChild(itemMusicType);

            XmlElement itemMusicItems = doc.CreateElement("items");
            itemMusic.AppendChild(itemMusicItems);

            for (int i = 0; i < fileItems.Count; i++)
            {
                FileInfoModel model = fileItems[i];
                FileInfo tmpInfo = model.FileInfo;
                // Rebuilds the relative path from the stored CopyPath. For
                // "D:\out\Music\<guid>\a.mp3", GetDirectoryName gives "D:\out\Music\<guid>",
                // GetFileName of that gives "<guid>", and adding the name gives "<guid>\a.mp3".
                // The next line then yields "Music\<guid>\a.mp3", the same string built in the
                // first loop.
                string extendPath = Path.Combine(Path.GetFileName(Path.GetDirectoryName(model.CopyPath)), tmpInfo.Name);
                extendPath = Path.Combine("Music", extendPath);

                XmlElement item = doc.CreateElement("item");
                itemMusicItems.AppendChild(item);

                XmlElement itemIndex = doc.CreateElement("index");
                itemIndex.InnerText = "7";
                item.AppendChild(itemIndex);

                XmlElement itemType = doc.CreateElement("type");
                itemType.InnerText = "STRUCT";
                item.AppendChild(itemType);

                XmlElement itemsData = doc.CreateElement("items");
                item.AppendChild(itemsData);

                // Index 8 is a STRING written empty, with its length declared as 0.
                XmlElement itemld = doc.CreateElement("item");
                itemsData.AppendChild(itemld);

                XmlElement itemldIndex = doc.CreateElement("index");
                itemldIndex.InnerText = "8";
                itemld.AppendChild(itemldIndex);

                XmlElement itemldType = doc.CreateElement("type");
                itemldType.InnerText = "STRING";
                itemld.AppendChild(itemldType);

                XmlElement itemldData = doc.CreateElement("data");
                XmlAttribute itemldAttr1 = doc.CreateAttribute("length");
                itemldAttr1.Value = "0";
                itemldData.Attributes.Append(itemldAttr1);
                itemldData.InnerText = "";
                itemld.AppendChild(itemldData);

                // Index 9 holds the relative path. Its length attribute comes from
                // GetUTF8StringLength of the same string, so any change to the path format has to
                // feed both the attribute and the text.
                XmlElement itembyRingtonePath = doc.CreateElement("item");
                itemsData.AppendChild(itembyRingtonePath);

                XmlElement itembyRingtonePathIndex = doc.CreateElement("index");
                itembyRingtonePathIndex.InnerText = "9";
                itembyRingtonePath.AppendChild(itembyRingtonePathIndex);

                XmlElement itembyRingtonePathType = doc.CreateElement("type");
                itembyRingtonePathType.InnerText = "STRING";
                itembyRingtonePath.AppendChild(itembyRingtonePathType);

                XmlElement itembyRingtonePathData = doc.CreateElement("data");
                XmlAttribute itembyRingtonePathAttr1 = doc.CreateAttribute("length");
                itembyRingtonePathAttr1.Value = GetUTF8StringLength(extendPath);
                itembyRingtonePathData.Attributes.Append(itembyRingtonePathAttr1);
                itembyRingtonePathData.InnerText = extendPath;
                itembyRingtonePath.AppendChild(itembyRingtonePathData);

                XmlElement fileSize = doc.CreateElement("item");
                itemsData.AppendChild(fileSize);

                XmlElement fileSizeIndex = doc.CreateElement("index");
                fileSizeIndex.InnerText = "10";
                fileSize.AppendChild(fileSizeIndex);

                XmlElement fileSizeType = doc.CreateElement("type");
                fileSizeType.InnerText = "INT64";
                fileSize.AppendChild(fileSizeType);

                XmlElement fileSizeData = doc.CreateElement("data");
                XmlAttribute fileSizeAttr1 = doc.CreateAttribute("length");
                // INT64 fields declare 8 bytes, whatever number of digits the size has.
                fileSizeAttr1.Value = "8";
                fileSizeData.Attributes.Append(fileSizeAttr1);
                // The size is the source file's length in bytes, written as decimal text.
                fileSizeData.InnerText = tmpInfo.Length.ToString();
                fileSize.AppendChild(fileSizeData);


                // Index 11 is an INT written with no text and a length of 0.
                XmlElement byTypeMode = doc.CreateElement("item");
                itemsData.AppendChild(byTypeMode);

                XmlElement byTypeModeIndex = doc.CreateElement("index");
                byTypeModeIndex.InnerText = "11";
                byTypeMode.AppendChild(byTypeModeIndex);

                XmlElement byTypeModeType = doc.CreateElement("type");
                byTypeModeType.InnerText = "INT";
                byTypeMode.AppendChild(byTypeModeType);

                XmlElement byTypeModeData = doc.CreateElement("data");
                XmlAttribute byTypeModeAttr1 = doc.CreateAttribute("length");
                byTypeModeAttr1.Value = "0";
                byTypeModeData.Attributes.Append(byTypeModeAttr1);
                byTypeModeData.InnerText = "";
                byTypeMode.AppendChild(byTypeModeData);
            }

            // UTF8Encoding(false) writes no byte order mark, while the declaration created above
            // still names UTF-8.
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Encoding = new UTF8Encoding(false);
            // The descriptor is written before any file is copied. A copy that fails later fails
            // the conversion.
            using (XmlWriter writer = XmlWriter.Create(Path.Combine(destDirectoryPath, @"music.dat"), settings))
            {
                doc.Save(writer);
            }

            foreach (FileInfoModel model in fileItems)
            {
                // The parent folder of the copy, whichever separator Path.Combine joined CopyPath
                // with. For example, "D:\out\Music\<guid>\a.mp3" gives "D:\out\Music\<guid>".
                string folderPath = Path.GetDirectoryName(model.CopyPath);
                if (!Directory.Exists(folderPath))
                    Directory.CreateDirectory(folderPath);
                
                // An existing file at the target path is left in place and not copied over.
                if(!File.Exists(model.CopyPath))
                    FileCopyByStream(model.FileInfo.FullName, model.CopyPath);
            }
        }

        /// <summary>
        /// Collects files from the subfolders of ring whose names mark them as ringtones (type 1)
        /// or notifications (type 2). It writes ring.dat with one STRUCT per type and, inside each,
        /// one STRUCT per file, then copies the files. File entries get their CopyPath while the
        /// descriptor is built, so the copy loop at the end relies on the XML loop having run
        /// first.
        /// </summary>
        private static void CreateRingtone(string sourceDirectoryPath, string destDirectoryPath, string targetDirectoryPath, BackupRestoreItem backupitem)
        {
            string ringPath = Path.Combine(sourceDirectoryPath, @"ring");
            string ringDestPath = Path.Combine(destDirectoryPath, @"Ring");
            if (!Directory.Exists(ringDestPath))
                Directory.CreateDirectory(ringDestPath);

            // Only the immediate subfolders of ring are listed, so files lying directly in ring
            // are ignored. A missing ring folder throws DirectoryNotFoundException.
            string[] ringDirectoryPathArray = Directory.GetDirectories(ringPath);
            List<FileInfoModel> fileItems = new List<FileInfoModel>();
            foreach (var tmpDirectoryPath in ringDirectoryPathArray)
            {
                string folderName = Path.GetFileName(tmpDirectoryPath);
                DirectoryInfo finfo = new DirectoryInfo(tmpDirectoryPath);

                // string.Contains is an ordinal, case-sensitive match. A folder whose name
                // contains both "ring" and "notif" passes both checks, so each of its files is
                // listed twice, once per type, and later copied twice into separate GUID folders.
                if (folderName.Contains("ring"))
                {
                    FileInfo[] finfolist = finfo.GetFiles();
                    foreach (FileInfo _tmpInfo in finfolist)
                    {
                        if (CheckFileExtensionAvailable(_tmpInfo.Extension))
                        {
                            FileInfoModel model = new FileInfoModel();
                            FileInfo fileinfo = new FileInfo(_tmpInfo.FullName);
                            model.FileInfo = fileinfo;
                            // PropType is the value the descriptor loop filters on (n = 1 or 2),
                            // and FolderName is kept to rebuild the path under the GUID folder.
                            model.PropType = 1; //ringtone
                            model.FolderName = folderName;
                            fileItems.Add(model);
                        }
                    }
                }

                if (folderName.Contains("notif"))
                {
                    FileInfo[] finfolist = finfo.GetFiles();
                    foreach (FileInfo _tmpInfo in finfolist)
                    {
                        if (CheckFileExtensionAvailable(_tmpInfo.Extension))
                        {
                            FileInfoModel model = new FileInfoModel();
                            FileInfo fileinfo = new FileInfo(_tmpInfo.FullName);
                            model.FileInfo = fileinfo;
                            model.PropType = 2; //notification
                            model.FolderName = folderName;
                            fileItems.Add(model);
                        }
                    }
                }
            }


            DirectoryInfo fileDirectoryInfo = new DirectoryInfo(ringPath);

            XmlDocument doc = new XmlDocument();
            XmlDeclaration xmldecl;

            xmldecl = doc.CreateXmlDeclaration("1.0", "UTF-8", string.Empty);
            doc.AppendChild(xmldecl);

            XmlElement root = doc.CreateElement("root");
            doc.AppendChild(root);

            XmlElement version = doc.CreateElement("version");
            version.InnerText = "1";
            root.AppendChild(version);

            XmlElement category = doc.CreateElement("category");
            category.InnerText = "11";
            root.AppendChild(category);

            XmlElement items = doc.CreateElement("items");
            root.AppendChild(items);

            // n takes the values 1 and 2 in that order, so ringtone entries are always written
            // before notification entries.
            for (int n=1; n<3; n++)
            {
                List<FileInfoModel> musicFile = fileItems.FindAll(o => o.PropType == n);
                // FindAll returns an empty list rather than null, so a STRUCT with its type number
                // is written for both n = 1 and n = 2, even when a type has no files.
                if(musicFile != null)
                {
                    XmlElement item = doc.CreateElement("item");
                    items.AppendChild(item);
                    XmlElement itemIndex = doc.CreateElement("index");
                    itemIndex.InnerText = "1";
                    item.AppendChild(itemIndex);
                    XmlElement itemType = doc.CreateElement("type");
                    itemType.InnerText = "STRUCT";
                    item.AppendChild(itemType);
                    XmlElement itemsData = doc.CreateElement("items");
                    item.AppendChild(itemsData);
                    // Index 2 is an INT of length 4 whose text is the type number n.
                    XmlElement itemNumber = doc.CreateElement("item");
                    itemsData.AppendChild(itemNumber);
                    XmlElement itemNumberIndex = doc.CreateElement("index");
                    itemNumberIndex.InnerText = "2";
                    itemNumber.AppendChild(itemNumberIndex);
                    XmlElement itemNumberType = doc.CreateElement("type");
                    itemNumberType.InnerText = "INT";
                    itemNumber.AppendChild(itemNumberType);
                    XmlElement itemNumberData = doc.CreateElement("data");
                    XmlAttribute itemNumberAttr1 = doc.CreateAttribute("length");
                    itemNumberAttr1.Value = "4";
                    itemNumberData.Attributes.Append(itemNumberAttr1);
                    itemNumberData.InnerText = $"{n}";
                    itemNumber.AppendChild(itemNumberData);

                    for (int i = 0; i < musicFile.Count; i++)
                    {
                        FileInfoModel model = musicFile[i];

                        // Unlike music, the source folder name is kept under the GUID folder.
                        // Folder "ringtone" and file "tone.ogg" give
                        // "Ring\<guid>\ringtone\tone.ogg", and copyPath puts the destination root
                        // in front.
                        string relFileName = Path.Combine(model.FolderName, model.FileInfo.Name);
                        string dirPath = Path.Combine("Ring", System.Guid.NewGuid().ToString());
                        string extendPath = Path.Combine(dirPath, relFileName);
                        string copyPath = Path.Combine(destDirectoryPath, extendPath);
                        // basicRestorePath is the same relative path under targetDirectoryPath and
                        // is only used for the title below. Because only its last segment is read,
                        // the title equals the source file name without its extension.
                        string basicRestorePath = Path.Combine(targetDirectoryPath, extendPath);

                        // CopyPath is set only here. Every model has PropType 1 or 2, so each one
                        // receives a path before the copy loop reads it.
                        model.CopyPath = copyPath;

                        // Each file's STRUCT (index 3) is appended to the same items element as
                        // the index 2 type number, as a sibling of it.
                        XmlElement itemArray = doc.CreateElement("item");
                        itemsData.AppendChild(itemArray);
                        XmlElement itemArrayIndex = doc.CreateElement("index");
                        itemArrayIndex.InnerText = "3";
                        itemArray.AppendChild(itemArrayIndex);
                        XmlElement itemArrayType = doc.CreateElement("type");
                        itemArrayType.InnerText = "STRUCT";
                        itemArray.AppendChild(itemArrayType);
                        XmlElement itemArrayItems = doc.CreateElement("items");
                        itemArray.AppendChild(itemArrayItems);
                        //item
                        XmlElement itemId = doc.CreateElement("item");
                        itemArrayItems.AppendChild(itemId);
                        XmlElement itemIdIndex = doc.CreateElement("index");
                        itemIdIndex.InnerText = "4";
                        itemId.AppendChild(itemIdIndex);
                        XmlElement itemIdType = doc.CreateElement("type");
                        itemIdType.InnerText = "STRING";
                        itemId.AppendChild(itemIdType);
                        // The index 4 data element gets a length attribute whose value is never
                        // assigned, and no text.
                        XmlElement itemIdData = doc.CreateElement("data");
                        XmlAttribute itemIdDataAttr1 = doc.CreateAttribute("length");
                        itemIdData.Attributes.Append(itemIdDataAttr1);
                        itemId.AppendChild(itemIdData);

                        XmlElement itemfilePath = doc.CreateElement("item");
                        itemArrayItems.AppendChild(itemfilePath);
                        XmlElement filePathIndex = doc.CreateElement("index");
                        filePathIndex.InnerText = "5";
                        itemfilePath.AppendChild(filePathIndex);
                        XmlElement filePathType = doc.CreateElement("type");
                        filePathType.InnerText = "STRING";
                        itemfilePath.AppendChild(filePathType);
                        XmlElement filePathData = doc.CreateElement("data");
                        XmlAttribute filePathAttr1 = doc.CreateAttribute("length");
                        // The length attribute and the text both come from extendPath, as for
                        // music.
                        filePathAttr1.Value = GetUTF8StringLength(extendPath);
                        filePathData.Attributes.Append(filePathAttr1);
                        filePathData.InnerText = extendPath;
                        itemfilePath.AppendChild(filePathData);

                        XmlElement itemRingType = doc.CreateElement("item");
                        itemArrayItems.AppendChild(itemRingType);
                        XmlElement ringTypeIndex = doc.CreateElement("index");
                        ringTypeIndex.InnerText = "6";
                        itemRingType.AppendChild(ringTypeIndex);
                        XmlElement ringTypeType = doc.CreateElement("type");
                        ringTypeType.InnerText = "INT";
                        itemRingType.AppendChild(ringTypeType);
                        XmlElement ringTypeData = doc.CreateElement("data");
                        XmlAttribute ringTypeAttr1 = doc.CreateAttribute("length");
                        ringTypeAttr1.Value = "4";
                        ringTypeData.Attributes.Append(ringTypeAttr1);
                        // The entry at index 6 carries the type number n again, with length "4".
                        ringTypeData.InnerText = n.ToString();
                        itemRingType.AppendChild(ringTypeData);

                        XmlElement itemfileTitle = doc.CreateElement("item");
                        itemArrayItems.AppendChild(itemfileTitle);
                        XmlElement fileTitleIndex = doc.CreateElement("index");
                        fileTitleIndex.InnerText = "7";
                        itemfileTitle.AppendChild(fileTitleIndex);
                        XmlElement fileTitleIndexType = doc.CreateElement("type");
                        fileTitleIndexType.InnerText = "STRING";
                        itemfileTitle.AppendChild(fileTitleIndexType);
                        XmlElement fileTitleData = doc.CreateElement("data");
                        XmlAttribute fileTitleAttr1 = doc.CreateAttribute("length");
                        // The title is the file name without extension, with its UTF-8 length.
                        fileTitleAttr1.Value = GetUTF8StringLength(Path.GetFileNameWithoutExtension(basicRestorePath));
                        fileTitleData.Attributes.Append(fileTitleAttr1);
                        fileTitleData.InnerText = Path.GetFileNameWithoutExtension(basicRestorePath);
                        itemfileTitle.AppendChild(fileTitleData);

                        XmlElement itemfileSize = doc.CreateElement("item");
                        itemArrayItems.AppendChild(itemfileSize);
                        XmlElement fileSizeIndex = doc.CreateElement("index");
                        fileSizeIndex.InnerText = "8";
                        itemfileSize.AppendChild(fileSizeIndex);
                        XmlElement fileSizeIndexType = doc.CreateElement("type");
                        fileSizeIndexType.InnerText = "INT64";
                        itemfileSize.AppendChild(fileSizeIndexType);
                        // The index 8 INT64 entry also gets a length attribute with no assigned
                        // value and no text, so no file size is written here, unlike music.dat.
                        XmlElement fileSizeIndexData = doc.CreateElement("data");
                        XmlAttribute fileSizeAttr1 = doc.CreateAttribute("length");
                        fileSizeIndexData.Attributes.Append(fileSizeAttr1);
                        itemfileSize.AppendChild(fileSizeIndexData);
                    }
                }
            }

            XmlWriterSettings settingsRing = new XmlWriterSettings();
            settingsRing.Encoding = new UTF8Encoding(false);
            // The encoding matches music.dat: UTF-8 without a byte order mark.
            using (XmlWriter writerRing = XmlWriter.Create(Path.Combine(destDirectoryPath, "ring.dat"), settingsRing))
            {
                doc.Save(writerRing);
            }

            foreach (FileInfoModel model in fileItems)
            {
                // The parent folder is derived in the same way as for music. This creates
                // Ring\<guid>\<folder> in one call, because CreateDirectory also builds missing
                // intermediate folders.
                string folderPath = Path.GetDirectoryName(model.CopyPath);
                if (!Directory.Exists(folderPath))
                    Directory.CreateDirectory(folderPath);

                // Targets that already exist are skipped, so a rerun does not overwrite them.
                if (!File.Exists(model.CopyPath))
                    FileCopyByStream(model.FileInfo.FullName, model.CopyPath);
            }
        }
    }
}
