/*
 * Turns parts of an unpacked phone backup (app packages, an app-data folder, e-books and call
 * history) into a destination layout: it copies the files and writes XML descriptors named
 * app.dat, AbeEbook.dat and call.dat. All three descriptors have the same shape. A root element
 * holds version, category and items, and each entry is a STRUCT item whose nested items each carry
 * an index, a type and a data element with a length attribute. The Create methods do not call one
 * another and share no local state. They use the class helpers FileCopyByStream, CopyDirectory and
 * GetUTF8StringLength. CreateBooks also updates the class-level modelAdjustCount dictionary. Every
 * descriptor is written by deleting any old file and then writing the XmlDocument's InnerXml as
 * UTF-8 without a byte order mark.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using Newtonsoft.Json;
using System.Xml;
namespace BackupInfoParse
{
    public partial class BackupInfoConverter
    {
        // 创建应用列表
        private static void CreateApplication(string sourceDirectoryPath, string destDirectoryPath, BackupRestoreInfo info, BackupRestoreItem backupitem)
        {
            // The source side is the backup's "application" subfolder. The target side is an
            // "Applications" folder under the destination, which is also the prefix written into
            // each package Path.
            string appDirectoryPath = Path.Combine(sourceDirectoryPath, "application");
            string appTargetPath = Path.Combine(destDirectoryPath, "Applications");
            // The target folder is made before any copy, so the copies below always have an
            // existing parent folder.
            if (!Directory.Exists(appTargetPath))
            {
                Directory.CreateDirectory(appTargetPath);
            }
            List<PackageInfo> apps = new List<PackageInfo>();
            DirectoryInfo appDirectoryInfo = new DirectoryInfo(appDirectoryPath);
            // The layout is chosen by platform. iOS backups hold zipped packages, and Android
            // backups hold an XML manifest plus an apk folder. Any other PhoneCategory leaves the
            // list empty, so no app.dat is written.
            if (info.PhoneCategory == LibPhoneCategory.iOS)
            {
                // Only files directly inside the application folder are listed; subfolders are not
                // searched.
                FileInfo[] files = appDirectoryInfo.GetFiles();
                if (files != null && files.Length > 0)
                {
                    foreach (FileInfo file in files)
                    {
                        // Each .zip file counts as one app, and the check ignores case, so ".ZIP"
                        // matches too. Other files are skipped.
                        if (file.Extension.ToLower() == ".zip")
                        {
                            PackageInfo package = new PackageInfo();
                            // The name is the file name up to its last dot, trimmed. For example
                            // "My Game.zip" gives "My Game".
                            string name = file.Name.Substring(0, file.Name.LastIndexOf(".")).Trim();
                            StringBuilder sb = new StringBuilder();
                            // Every character with code 160 is dropped from the display name. The
                            // Path and the copied file name below are built from the unfiltered
                            // file name, so they keep those characters.
                            for (int i = 0; i < name.Length; i++)
                            {
                                if (name[i] != 160)
                                {
                                    sb.Append(name[i]);
                                }
                            }
                            name = sb.ToString();
                            package.Name = name;
                            package.Path = "Applications\\" + file.Name.Substring(0, file.Name.LastIndexOf(".")) + ".ipa";
                            package.Version = "1.0.0.0";
                            // The package is listed in app.dat even when the copy below is skipped
                            // because the target already exists.
                            apps.Add(package);
                            // The copy only happens when no .ipa with that name exists yet.
                            // Re-running the conversion therefore leaves earlier copies as they
                            // are.
                            if (!File.Exists(Path.Combine(appTargetPath, file.Name.Substring(0, file.Name.LastIndexOf(".")) + ".ipa")))
                            {
                                // The zip is copied under its new .ipa name. The content is copied
                                // unchanged and only the extension differs.
                                FileCopyByStream(file.FullName,Path.Combine(appTargetPath, file.Name.Substring(0, file.Name.LastIndexOf(".")) + ".ipa"));
                            }
                        }
                    }
                }
            }
            else if (info.PhoneCategory == LibPhoneCategory.Android)
            {
                // Only a file named exactly apkBackup.xml in the application folder is read, and
                // only the first match is used. If it is absent, no Android apps are listed.
                FileInfo[] files = appDirectoryInfo.GetFiles("apkBackup.xml");
                if (files != null && files.Length > 0)
                {
                    XmlDocument appDocument = new XmlDocument();
                    appDocument.Load(files[0].FullName);
                    // The indexer returns the first child element named "apk" under the document.
                    // If there is none, nothing is listed. Item elements are then found at any
                    // depth below it.
                    XmlElement appElement = appDocument["apk"];
                    if (appElement != null)
                    {
                        // Each "item" element describes one installed package.
                        XmlNodeList appNodes = appElement.GetElementsByTagName("item");
                        if (appNodes != null && appNodes.Count > 0)
                        {
                            foreach (XmlNode appNode in appNodes)
                            {
                                // apkLocalPath keeps the raw file name used to find the source
                                // apk. newApkLocalPath is the filtered name used for the copy and
                                // for the Path.
                                string apkLocalPath = string.Empty;
                                string newApkLocalPath = string.Empty;
                                PackageInfo package = new PackageInfo();
                                // The packageName attribute and the versionName and apkLocalPath
                                // child elements are each optional. A missing one leaves that
                                // PackageInfo field at its default, but the package is still added
                                // to the list.
                                if (appNode.Attributes["packageName"] != null)
                                {
                                    package.Name = appNode.Attributes["packageName"].Value;
                                }
                                if (appNode["versionName"] != null)
                                {
                                    package.Version = appNode["versionName"].InnerText;
                                }
                                if (appNode["apkLocalPath"] != null)
                                {
                                    // Only the text after the last backslash is kept and then
                                    // trimmed. For example "\sdcard\backup\Foo.apk" gives
                                    // "Foo.apk". With no backslash, LastIndexOf returns -1, so the
                                    // whole text is kept.
                                    apkLocalPath = appNode["apkLocalPath"].InnerText.Substring(appNode["apkLocalPath"].InnerText.LastIndexOf("\\") + 1).Trim();
                                    StringBuilder sb = new StringBuilder();
                                    // Characters with code 160 are removed from the copy's name,
                                    // just as in the iOS branch.
                                    for (int i = 0; i < apkLocalPath.Length; i++)
                                    {
                                        if (apkLocalPath[i] != 160)
                                        {
                                            sb.Append(apkLocalPath[i]);
                                        }
                                    }
                                    newApkLocalPath = sb.ToString();
                                    package.Path = "Applications\\" + newApkLocalPath;
                                }
                                // The package is added whether or not an apk file is later found
                                // and copied.
                                apps.Add(package);
                                // Without an apkLocalPath element nothing is copied, and the entry
                                // has no Path.
                                if (!string.IsNullOrEmpty(apkLocalPath))
                                {
                                    // The source apk is looked up by its raw name in an "apk"
                                    // subfolder beside apkBackup.xml. The destination uses the
                                    // filtered name inside Applications.
                                    string appSourcePath = Path.Combine(files[0].Directory.FullName+@"\apk\", apkLocalPath);
                                    string appdestpath = Path.Combine(appTargetPath, newApkLocalPath);
                                    // A missing source apk is skipped silently, and its entry
                                    // stays in app.dat.
                                    if (File.Exists(appSourcePath))
                                    {
                                        FileCopyByStream(appSourcePath, appdestpath);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            #region 生成app.dat
            // app.dat is written only when at least one package was collected. apps is never null
            // at this point, so only the count matters.
            if (apps != null && apps.Count > 0)
            {
                XmlDocument doc = new XmlDocument();
                // The declaration node is added to the document, but the file below is written
                // from InnerXml.
                XmlDeclaration dec = doc.CreateXmlDeclaration("1.0", "UTF-8", string.Empty);
                doc.AppendChild(dec);
                XmlElement node_root = doc.CreateElement("root");
                doc.AppendChild(node_root);
                XmlElement node_version = doc.CreateElement("version");
                node_version.InnerText = "1";
                node_root.AppendChild(node_version);
                XmlElement node_category = doc.CreateElement("category");
                // Application listings use category "31". The books and call-history descriptors
                // in this class use "11".
                node_category.InnerText = "31";
                node_root.AppendChild(node_category);
                XmlElement node_items = doc.CreateElement("items");
                node_root.AppendChild(node_items);
                // Each package becomes one STRUCT item with index 1. Its nested items are the name
                // (index 2), the version (index 3) and the path (index 4), each typed STRING.
                foreach (PackageInfo package in apps)
                {
                    XmlElement node_item_content = doc.CreateElement("item");
                    XmlElement node_item_index = doc.CreateElement("index");
                    node_item_index.InnerText = "1";
                    node_item_content.AppendChild(node_item_index);
                    XmlElement node_item_type = doc.CreateElement("type");
                    node_item_type.InnerText = "STRUCT";
                    node_item_content.AppendChild(node_item_type);
                    // This inner "items" element collects the three STRING fields of the current
                    // package.
                    XmlElement node_item_info = doc.CreateElement("items");

                    XmlElement node_item_packagename = doc.CreateElement("item");
                    XmlElement node_item_packageindex = doc.CreateElement("index");
                    node_item_packageindex.InnerText = "2";
                    node_item_packagename.AppendChild(node_item_packageindex);
                    XmlElement node_item_packagetype = doc.CreateElement("type");
                    node_item_packagetype.InnerText = "STRING";
                    node_item_packagename.AppendChild(node_item_packagetype);
                    XmlElement node_item_packagedata = doc.CreateElement("data");
                    XmlAttribute node_item_apkinstallname_att = doc.CreateAttribute("length");
                    // The length attribute of each STRING field is computed by GetUTF8StringLength
                    // from the same text that is written as its data.
                    node_item_apkinstallname_att.Value = GetUTF8StringLength(package.Name);
                    node_item_packagedata.Attributes.Append(node_item_apkinstallname_att);
                    node_item_packagedata.InnerText = package.Name;
                    node_item_packagename.AppendChild(node_item_packagedata);
                    node_item_info.AppendChild(node_item_packagename);

                    XmlElement node_item_versionname = doc.CreateElement("item");
                    XmlElement node_item_vnameindex = doc.CreateElement("index");
                    node_item_vnameindex.InnerText = "3";
                    node_item_versionname.AppendChild(node_item_vnameindex);
                    XmlElement node_item_vnametype = doc.CreateElement("type");
                    node_item_vnametype.InnerText = "STRING";
                    node_item_versionname.AppendChild(node_item_vnametype);
                    XmlElement node_item_vnamedata = doc.CreateElement("data");
                    XmlAttribute node_item_vname_att = doc.CreateAttribute("length");
                    node_item_vname_att.Value = GetUTF8StringLength(package.Version);
                    node_item_vnamedata.Attributes.Append(node_item_vname_att);
                    node_item_vnamedata.InnerText = package.Version;
                    node_item_versionname.AppendChild(node_item_vnamedata);
                    node_item_info.AppendChild(node_item_versionname);

                    XmlElement node_item_packagepath = doc.CreateElement("item");
                    XmlElement node_item_packageindexpath = doc.CreateElement("index");
                    node_item_packageindexpath.InnerText = "4";
                    node_item_packagepath.AppendChild(node_item_packageindexpath);
                    XmlElement node_item_packagetypepath = doc.CreateElement("type");
                    node_item_packagetypepath.InnerText = "STRING";
                    node_item_packagepath.AppendChild(node_item_packagetypepath);
                    XmlElement node_item_packagedatapath = doc.CreateElement("data");
                    XmlAttribute node_item_packagepath_att = doc.CreateAttribute("length");
                    // The path written here is the one relative to the destination root, such as
                    // "Applications\Foo.apk", so a reader of app.dat can find the copied file.
                    node_item_packagepath_att.Value = GetUTF8StringLength(package.Path);
                    node_item_packagedatapath.Attributes.Append(node_item_packagepath_att);
                    node_item_packagedatapath.InnerText = package.Path;
                    node_item_packagepath.AppendChild(node_item_packagedatapath);
                    node_item_info.AppendChild(node_item_packagepath);

                    node_item_content.AppendChild(node_item_info);
                    node_items.AppendChild(node_item_content);
                }
                // app.dat goes in the destination root, not inside Applications.
                string filepath = Path.Combine(destDirectoryPath, "app.dat");
                // The old file is deleted first because AppendAllText would otherwise add to its
                // end and leave two documents in one file.
                if (File.Exists(filepath)) File.Delete(filepath);
                // Passing false means no byte order mark is written, so the file starts directly
                // with the XML text.
                UTF8Encoding utf8 = new UTF8Encoding(false);
                File.AppendAllText(filepath, doc.InnerXml, utf8);
            }
            #endregion
        }
        /// <summary>
        /// Copies the whole applicationrecord folder into ApplicationData; backup.dat lists no
        /// category for it, so no .dat is written.
        /// </summary>
        private static void CreateApplicationData(string sourceDirectoryPath, string destDirectoryPath, BackupRestoreInfo info, BackupRestoreItem backupitem)
        {
            // The applicationrecord folder is read from the backup root.
            DirectoryInfo recordDirectory = new DirectoryInfo(Path.Combine(sourceDirectoryPath, "applicationrecord"));
            // If the folder is missing, nothing happens and no ApplicationData folder is made.
            if (recordDirectory.Exists)
            {
                // CopyDirectory receives the whole folder, so its files and layout are carried
                // over into ApplicationData.
                CopyDirectory(recordDirectory, Path.Combine(destDirectoryPath, "ApplicationData"));
            }
        }
        private static void CreateBooks(string sourceDirectoryPath, string destDirectoryPath, string targetDirectoryPath , BackupRestoreInfo info, BackupRestoreItem backupitem)
        {
            // AbeEBook is always made in the destination, even when no books are found.
            string bookDestPath = Path.Combine(destDirectoryPath, "AbeEBook");
            if (!Directory.Exists(bookDestPath))
            {
                Directory.CreateDirectory(bookDestPath);
            }
            string bookSourcePath = Path.Combine(sourceDirectoryPath, "books");
            // A missing "books" folder is created inside the source tree. The listing below then
            // sees an empty folder instead of throwing.
            if (!Directory.Exists(bookSourcePath))
            {
                Directory.CreateDirectory(bookSourcePath);
            }
            DirectoryInfo bookSourceInfo = new DirectoryInfo(bookSourcePath);
            // Each subfolder of books is treated as one reader's storage. Without any subfolder
            // the method writes nothing more, even if PandaReader.xml exists.
            DirectoryInfo[] readerDirInfos = bookSourceInfo.GetDirectories();
            if (readerDirInfos != null && readerDirInfos.Length > 0)
            {
                // These reader details start at their defaults and keep them unless
                // PandaReader.xml supplies values.
                BackupInfoParse.Helper.PandaReaderInfo pandaReaderInfo = new BackupInfoParse.Helper.PandaReaderInfo();

                // Files lying directly in books are only checked for the config file. They are
                // never listed as books.
                FileInfo[] configFile = bookSourceInfo.GetFiles();
                if (configFile != null && configFile.Length > 0)
                {
                    foreach (FileInfo f in configFile)
                    {
                        // The name check is exact and case-sensitive, and the loop stops after the
                        // first match.
                        if (f.Name == "PandaReader.xml")
                        {
                            XmlDocument doc = new XmlDocument();
                            doc.Load(f.FullName);

                            // Each tag is looked up anywhere in the document, and only its first
                            // occurrence is used. A missing tag leaves that field unchanged.
                            XmlNodeList bookPhoneTypeNodes = doc.GetElementsByTagName("BookPhoneType");
                            if (bookPhoneTypeNodes != null && bookPhoneTypeNodes.Count > 0)
                            {
                                pandaReaderInfo.BookPhoneType = bookPhoneTypeNodes[0].InnerText;
                            }
                            XmlNodeList bookCountNodes = doc.GetElementsByTagName("BookCount");
                            if (bookCountNodes != null && bookCountNodes.Count > 0)
                            {
                                pandaReaderInfo.BookCount = bookCountNodes[0].InnerText;
                            }
                            XmlNodeList fwVersionNodes = doc.GetElementsByTagName("FwVersion");
                            if (fwVersionNodes != null && fwVersionNodes.Count > 0)
                            {
                                pandaReaderInfo.FwVersion = fwVersionNodes[0].InnerText;
                            }
                            XmlNodeList identifierNodes = doc.GetElementsByTagName("Identifier");
                            if (identifierNodes != null && identifierNodes.Count > 0)
                            {
                                pandaReaderInfo.Identifier = identifierNodes[0].InnerText;
                            }
                            XmlNodeList isJailbreakNodes = doc.GetElementsByTagName("IsJailbreak");
                            if (isJailbreakNodes != null && isJailbreakNodes.Count > 0)
                            {
                                pandaReaderInfo.IsJailbreak = isJailbreakNodes[0].InnerText;
                            }
                            XmlNodeList pandaReaderVersionNodes = doc.GetElementsByTagName("PandaReaderVersion");
                            if (pandaReaderVersionNodes != null && pandaReaderVersionNodes.Count > 0)
                            {
                                pandaReaderInfo.PandaReaderVersion = pandaReaderVersionNodes[0].InnerText;
                            }
                            break;
                        }
                    }
                }

                // The key is the full source path and the value is { display file name, size in
                // bytes }. Both are read back when the XML entries are built.
                Dictionary<string, object> bookList = new Dictionary<string, object>();

                // Each pattern is scanned on its own across all sub-folders. The key is the full
                // path, so a file matched by two patterns (on Windows "*.doc" also matches .docx)
                // is listed once.
                string[] patterns = new string[] { "*.txt", "*.umd","*.ndz","*.ndb","*.zip","*.rar","*.epub","*.chm","*.jpg","*.gif","*.bmp","*.png","*.cbz","*.cbr","*.ndl", "*.pdf", "*.xls", "*.ppt", "*.doc", "*.xlsx", "*.pptx", "*.docx" }; 
                // Every reader folder except one named exactly "iBooks" is scanned by file
                // extension.
                foreach (DirectoryInfo readerDir in readerDirInfos)
                {
                    if (readerDir.Name != "iBooks")
                    {
                        foreach (string p in patterns)
                        {
                            // AllDirectories searches the reader folder and all of its subfolders,
                            // so nested books are found too.
                            FileInfo[] files = readerDir.GetFiles(p, SearchOption.AllDirectories);
                            if (files != null)
                            {
                                foreach (FileInfo file in files)
                                {
                                    // Each value is an object array. Index 0 holds the file name
                                    // and index 1 holds the length.
                                    bookList[file.FullName] = new object[] { file.Name, file.Length };
                                }
                            }
                        }
                    }
                    else
                    {
                        // iBooks的需要特殊处理
                        string iBooksPath = Path.Combine(readerDir.FullName, "Books.plist");
                        // In the iBooks folder the book list comes from Books.plist, parsed by
                        // EBookHelper.ParseiBooks. The folder is not scanned by extension.
                        List<BackupInfoParse.Helper.iBooksBookInfo> bookInfos = BackupInfoParse.Helper.EBookHelper.ParseiBooks(iBooksPath);
                        if (bookInfos != null && bookInfos.Count > 0)
                        {
                            foreach (BackupInfoParse.Helper.iBooksBookInfo abook in bookInfos)
                            {
                                // Only PDF entries are copied. Every other iBooks type only
                                // changes the counts below.
                                if (abook.BookType == BackupInfoParse.Helper.iBooksBookType.PDF)
                                {
                                    // 如果是PDF书籍，则记录下来
                                    string bookPath = string.Empty;
                                    if (!string.IsNullOrEmpty(abook.Path))
                                    {
                                        // The book's Path is taken as relative to the iBooks
                                        // folder. An empty Path means the entry is skipped.
                                        bookPath = Path.Combine(readerDir.FullName, abook.Path);
                                    }
                                    // Entries whose file is missing on disk are dropped silently.
                                    if (!string.IsNullOrEmpty(bookPath) && File.Exists(bookPath))
                                    {
                                        FileInfo fileInfo = new FileInfo(bookPath);
                                        // The stored name is the iBooks title plus ".pdf", so the
                                        // copy is named by title and not by its file name on disk.
                                        // Unlike the indexer used above, Add throws
                                        // ArgumentException if this full path is already a key.
                                        bookList.Add(fileInfo.FullName, new object[] { abook.Name + ".pdf", fileInfo.Length });
                                    }
                                }
                                else
                                {
                                    // 如果是epub或者ibooks，则数量减一
                                    int bookCount = 0;
                                    // The count only changes when BookCount parses as an integer,
                                    // so without PandaReader.xml it stays as it is. For example,
                                    // BookCount "10" and three non-PDF entries give "7", and the
                                    // key-51 entry of modelAdjustCount grows by 3.
                                    if (int.TryParse(pandaReaderInfo.BookCount, out bookCount))
                                    {
                                        pandaReaderInfo.BookCount =  (--bookCount).ToString();
                                        // The key-51 entry is created with 1 on its first use and
                                        // incremented after that.
                                        if (modelAdjustCount.ContainsKey(51))
                                        {
                                            modelAdjustCount[51]++;
                                        }
                                        else
                                        {
                                            modelAdjustCount.Add(51, 1);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // 开始创建书架配置文件
                if (bookList != null && bookList.Count > 0)
                {

                    // AbeEbook.dat is built only when at least one book was collected, and the
                    // same loop also copies each book.
                    XmlDocument doc = new XmlDocument();
                    XmlDeclaration dec = doc.CreateXmlDeclaration("1.0", "UTF-8", string.Empty);
                    doc.AppendChild(dec);
                    XmlElement node_root = doc.CreateElement("root");
                    doc.AppendChild(node_root);
                    XmlElement node_version = doc.CreateElement("version");
                    node_version.InnerText = "1";
                    node_root.AppendChild(node_version);
                    XmlElement node_category = doc.CreateElement("category");
                    // Book listings are written with category "11".
                    node_category.InnerText = "11";
                    node_root.AppendChild(node_category);
                    // node_items is attached to the root only after the loop. The order of the
                    // entries in the output is the same either way.
                    XmlElement node_items = doc.CreateElement("items");
                    foreach (string path in bookList.Keys)
                    {
                        // The value holds { file name, length }, as stored while scanning. Index 0
                        // names the copy and index 1 gives its size.
                        object[] bookInformation = bookList[path] as object[];

                        #region abemodels
                        
                        // Each book becomes a STRUCT item with index 1. Its fields are reader id
                        // (2), reader name (3), device path (4), backup path (5) and size (6).
                        XmlElement node_item_content = doc.CreateElement("item");
                        XmlElement node_item_index = doc.CreateElement("index");
                        node_item_index.InnerText = "1";
                        node_item_content.AppendChild(node_item_index);
                        XmlElement node_item_type = doc.CreateElement("type");
                        node_item_type.InnerText = "STRUCT";
                        node_item_content.AppendChild(node_item_type);
                        XmlElement node_item_info = doc.CreateElement("items");

                        XmlElement node_item_readerid = doc.CreateElement("item");
                        XmlElement node_item_readeridindex = doc.CreateElement("index");
                        node_item_readeridindex.InnerText = "2";
                        node_item_readerid.AppendChild(node_item_readeridindex);
                        XmlElement node_item_readeridtype = doc.CreateElement("type");
                        node_item_readeridtype.InnerText = "STRING";
                        node_item_readerid.AppendChild(node_item_readeridtype);
                        XmlElement node_item_readeriddata = doc.CreateElement("data");
                        XmlAttribute node_item_readerid_att = doc.CreateAttribute("length");
                        // Every book gets the same Identifier, the one read from PandaReader.xml.
                        node_item_readerid_att.Value = GetUTF8StringLength(pandaReaderInfo.Identifier);
                        node_item_readeriddata.Attributes.Append(node_item_readerid_att);
                        node_item_readeriddata.InnerText = pandaReaderInfo.Identifier;
                        node_item_readerid.AppendChild(node_item_readeriddata);
                        node_item_info.AppendChild(node_item_readerid);

                        XmlElement node_item_readername = doc.CreateElement("item");
                        XmlElement node_item_readernameindex = doc.CreateElement("index");
                        node_item_readernameindex.InnerText = "3";
                        node_item_readername.AppendChild(node_item_readernameindex);
                        XmlElement node_item_readernametype = doc.CreateElement("type");
                        node_item_readernametype.InnerText = "STRING";
                        node_item_readername.AppendChild(node_item_readernametype);
                        XmlElement node_item_readernamedata = doc.CreateElement("data");
                        XmlAttribute node_item_readername_att = doc.CreateAttribute("length");
                        // The length is fixed rather than computed. It equals the UTF-8 byte count
                        // of the text below: 2 ASCII digits plus 4 CJK characters at 3 bytes each
                        // gives 14. It must be changed if that text changes.
                        node_item_readername_att.Value = "14";
                        node_item_readernamedata.Attributes.Append(node_item_readername_att);
                        node_item_readernamedata.InnerText = "91熊猫看书";
                        node_item_readername.AppendChild(node_item_readernamedata);
                        node_item_info.AppendChild(node_item_readername);

                        XmlElement node_item_filepath = doc.CreateElement("item");
                        XmlElement node_item_filepathindex = doc.CreateElement("index");
                        node_item_filepathindex.InnerText = "4";
                        node_item_filepath.AppendChild(node_item_filepathindex);
                        XmlElement node_item_filepathtype = doc.CreateElement("type");
                        node_item_filepathtype.InnerText = "STRING";
                        node_item_filepath.AppendChild(node_item_filepathtype);
                        XmlElement node_item_filepathdata = doc.CreateElement("data");
                        XmlAttribute node_item_filepath_att = doc.CreateAttribute("length");
                        // For iOS the device path is "/Documents/<name>".
                        string filepath_relative = string.Format("/Documents/{0}", bookInformation[0]);
                        // A new braced GUID per book gives each copy its own folder, so books that
                        // share a file name in different readers do not overwrite each other.
                        string pcEbookPath = "{" + Guid.NewGuid().ToString() + "}";
                        // The file is copied under targetDirectoryPath, while AbeEbook.dat is
                        // written under destDirectoryPath. For iOS the copy lands at
                        // AbeEBook\{guid}\Documents\<name>.
                        string destPath = Path.Combine(targetDirectoryPath, string.Format("AbeEBook\\{0}\\Documents\\{1}", pcEbookPath, bookInformation[0]));
                        // Android uses the device path "/storage/emulated/0/91PandaReader/<name>".
                        // The copy is nested under the GUID folder in the same path, written with
                        // backslashes.
                        if (info.PhoneCategory == LibPhoneCategory.Android)
                        {
                            filepath_relative = string.Format("/storage/emulated/0/91PandaReader/{0}", bookInformation[0]);
                            destPath = Path.Combine(targetDirectoryPath, string.Format("AbeEBook\\{0}\\{1}", pcEbookPath, string.Format("\\storage\\emulated\\0\\91PandaReader\\{0}", bookInformation[0])));
                        }
                        node_item_filepath_att.Value = GetUTF8StringLength(filepath_relative);
                        node_item_filepathdata.Attributes.Append(node_item_filepath_att);
                        node_item_filepathdata.InnerText = filepath_relative;
                        node_item_filepath.AppendChild(node_item_filepathdata);
                        node_item_info.AppendChild(node_item_filepath);

                        XmlElement node_item_filepathbackup = doc.CreateElement("item");
                        XmlElement node_item_filepathbackupindex = doc.CreateElement("index");
                        node_item_filepathbackupindex.InnerText = "5";
                        node_item_filepathbackup.AppendChild(node_item_filepathbackupindex);
                        XmlElement node_item_filepathbackuptype = doc.CreateElement("type");
                        node_item_filepathbackuptype.InnerText = "STRING";
                        node_item_filepathbackup.AppendChild(node_item_filepathbackuptype);
                        XmlElement node_item_filepathbackupdata = doc.CreateElement("data");
                        XmlAttribute node_item_filepathbackup_att = doc.CreateAttribute("length");
                        // The backup path is "AbeEBook\{guid}" followed by the device path with
                        // '/' turned into '\'. For example, on iOS "a.txt" gives
                        // "AbeEBook\{guid}\Documents\a.txt", which is where the copy goes relative
                        // to targetDirectoryPath.
                        string destpath_relative = string.Format("AbeEBook\\{0}{1}", pcEbookPath, filepath_relative.Replace("/", "\\"));
                        node_item_filepathbackup_att.Value = GetUTF8StringLength(destpath_relative);
                        node_item_filepathbackupdata.Attributes.Append(node_item_filepathbackup_att);
                        node_item_filepathbackupdata.InnerText = destpath_relative;
                        node_item_filepathbackup.AppendChild(node_item_filepathbackupdata);
                        node_item_info.AppendChild(node_item_filepathbackup);

                        XmlElement node_item_length = doc.CreateElement("item");
                        XmlElement node_item_lengthindex = doc.CreateElement("index");
                        node_item_lengthindex.InnerText = "6";
                        node_item_length.AppendChild(node_item_lengthindex);
                        XmlElement node_item_lengthtype = doc.CreateElement("type");
                        // The size field is typed INT64 and has the fixed length 8. Its data is
                        // the file length stored when the book was listed.
                        node_item_lengthtype.InnerText = "INT64";
                        node_item_length.AppendChild(node_item_lengthtype);
                        XmlElement node_item_lengthdata = doc.CreateElement("data");
                        XmlAttribute node_item_length_att = doc.CreateAttribute("length");
                        node_item_length_att.Value = "8";
                        node_item_lengthdata.Attributes.Append(node_item_length_att);
                        node_item_lengthdata.InnerText = bookInformation[1].ToString();
                        node_item_length.AppendChild(node_item_lengthdata);
                        node_item_info.AppendChild(node_item_length);

                        node_item_content.AppendChild(node_item_info);
                        node_items.AppendChild(node_item_content);
                        #endregion

                        // The parent folder is everything before the last backslash of destPath.
                        // It is created before copying because a reader's subfolders do not exist
                        // yet.
                        if (!Directory.Exists(destPath.Substring(0, destPath.LastIndexOf("\\"))))
                        {
                            Directory.CreateDirectory(destPath.Substring(0, destPath.LastIndexOf("\\")));
                        }
                        // The source file is copied from its original full path, which is the
                        // dictionary key.
                        FileCopyByStream(path, destPath);
                    }
                    node_root.AppendChild(node_items);

                    // The book descriptor is written as AbeEbook.dat in the destination root,
                    // replacing any earlier file.
                    string filepath = Path.Combine(destDirectoryPath, "AbeEbook.dat");
                    if (File.Exists(filepath)) File.Delete(filepath);
                    // It is written as UTF-8 without a byte order mark, the same as app.dat.
                    UTF8Encoding utf8 = new UTF8Encoding(false);
                    File.AppendAllText(filepath, doc.InnerXml, utf8);
                }

            }
        }
        private static void CreateCallHistory(string sourceDirectoryPath, string destDirectoryPath, BackupRestoreItem backupitem)
        {
            // A missing callhistory folder is created in the source tree, so the lookup below
            // returns nothing instead of throwing.
            string callHistorySourcePath = Path.Combine(sourceDirectoryPath, "callhistory");
            if (!Directory.Exists(callHistorySourcePath))
            {
                Directory.CreateDirectory(callHistorySourcePath);
            }
            DirectoryInfo callDirInfo = new DirectoryInfo(callHistorySourcePath);
            // Only a file named callhistory.dat is read. CallHistoryHelper.LoadFile turns it into
            // CallInfo records.
            FileInfo[] callHistoryFile = callDirInfo.GetFiles("callhistory.dat");
            if (callHistoryFile != null && callHistoryFile.Length > 0)
            {
                FileInfo callFile = callHistoryFile[0];
                List<BackupInfoParse.Helper.CallInfo> callInfos = BackupInfoParse.Helper.CallHistoryHelper.LoadFile(callFile.FullName);
                // A null or empty result means no call.dat is written.
                if (callInfos != null && callInfos.Count > 0)
                {
                    // 开始创建call.dat文件
                    XmlDocument doc = new XmlDocument();
                    XmlDeclaration dec = doc.CreateXmlDeclaration("1.0", "UTF-8", string.Empty);
                    doc.AppendChild(dec);
                    XmlElement node_root = doc.CreateElement("root");
                    doc.AppendChild(node_root);
                    XmlElement node_version = doc.CreateElement("version");
                    node_version.InnerText = "1";
                    node_root.AppendChild(node_version);
                    XmlElement node_category = doc.CreateElement("category");
                    // Call records are written with category "11", the same value as the book
                    // listing.
                    node_category.InnerText = "11";
                    node_root.AppendChild(node_category);
                    XmlElement node_items = doc.CreateElement("items");
                    // callIndex is a running number starting at 1 and written as each record's Id.
                    // It follows the order returned by LoadFile.
                    int callIndex = 0;
                    foreach (BackupInfoParse.Helper.CallInfo info in callInfos)
                    {
                        callIndex++;
                        XmlElement node_item_content = doc.CreateElement("item");
                        XmlElement node_item_index = doc.CreateElement("index");
                        // Call items use "0" as the outer index, while the app and book entries
                        // use "1".
                        node_item_index.InnerText = "0";
                        node_item_content.AppendChild(node_item_index);
                        XmlElement node_item_type = doc.CreateElement("type");
                        node_item_type.InnerText = "STRUCT";
                        node_item_content.AppendChild(node_item_type);
                        XmlElement node_item_info = doc.CreateElement("items");

                        // Field 1 is the sequence Id, typed INT with length 4.
                        XmlElement node_item_Id = doc.CreateElement("item");
                        XmlElement node_item_Idindex = doc.CreateElement("index");
                        node_item_Idindex.InnerText = "1";
                        node_item_Id.AppendChild(node_item_Idindex);
                        XmlElement node_item_Idtype = doc.CreateElement("type");
                        node_item_Idtype.InnerText = "INT";
                        node_item_Id.AppendChild(node_item_Idtype);
                        XmlElement node_item_Iddata = doc.CreateElement("data");
                        XmlAttribute node_item_Id_att = doc.CreateAttribute("length");
                        node_item_Id_att.Value = "4";
                        node_item_Iddata.Attributes.Append(node_item_Id_att);
                        node_item_Iddata.InnerText = callIndex.ToString();
                        node_item_Id.AppendChild(node_item_Iddata);
                        node_item_info.AppendChild(node_item_Id);

                        XmlElement node_item_number = doc.CreateElement("item");
                        XmlElement node_item_numberindex = doc.CreateElement("index");
                        node_item_numberindex.InnerText = "2";
                        node_item_number.AppendChild(node_item_numberindex);
                        XmlElement node_item_numbertype = doc.CreateElement("type");
                        node_item_numbertype.InnerText = "STRING";
                        node_item_number.AppendChild(node_item_numbertype);
                        XmlElement node_item_numberdata = doc.CreateElement("data");
                        XmlAttribute node_item_number_att = doc.CreateAttribute("length");
                        // The number's length attribute is computed from the same string that is
                        // written as its data.
                        node_item_number_att.Value = GetUTF8StringLength(info.Number);
                        node_item_numberdata.Attributes.Append(node_item_number_att);
                        node_item_numberdata.InnerText = info.Number;
                        node_item_number.AppendChild(node_item_numberdata);
                        node_item_info.AppendChild(node_item_number);

                        XmlElement node_item_startTime = doc.CreateElement("item");
                        XmlElement node_item_startTimeindex = doc.CreateElement("index");
                        node_item_startTimeindex.InnerText = "3";
                        node_item_startTime.AppendChild(node_item_startTimeindex);
                        XmlElement node_item_startTimetype = doc.CreateElement("type");
                        node_item_startTimetype.InnerText = "INT64";
                        node_item_startTime.AppendChild(node_item_startTimetype);
                        XmlElement node_item_startTimedata = doc.CreateElement("data");
                        XmlAttribute node_item_startTime_att = doc.CreateAttribute("length");
                        node_item_startTime_att.Value = "8";
                        node_item_startTimedata.Attributes.Append(node_item_startTime_att);
                        // The start time becomes whole seconds since 1970-01-01 00:00:00. The
                        // subtraction ignores DateTimeKind, so no time-zone shift is applied, and
                        // the cast truncates fractions. For example 1970-01-02 00:00:30.9 gives
                        // 86430.
                        long startTime = (long)(info.StartTime - new DateTime(1970,1,1,0,0,0)).TotalSeconds;
                        node_item_startTimedata.InnerText = startTime.ToString();
                        node_item_startTime.AppendChild(node_item_startTimedata);
                        node_item_info.AppendChild(node_item_startTime);

                        XmlElement node_item_type1 = doc.CreateElement("item");
                        XmlElement node_item_typeindex = doc.CreateElement("index");
                        node_item_typeindex.InnerText = "4";
                        node_item_type1.AppendChild(node_item_typeindex);
                        XmlElement node_item_typetype = doc.CreateElement("type");
                        node_item_typetype.InnerText = "INT";
                        node_item_type1.AppendChild(node_item_typetype);
                        XmlElement node_item_typedata = doc.CreateElement("data");
                        XmlAttribute node_item_type_att = doc.CreateAttribute("length");
                        node_item_type_att.Value = "4";
                        node_item_typedata.Attributes.Append(node_item_type_att);
                        // Call types are mapped as follows: IN_ACCEPT becomes 1, OUT_ACCEPT 2,
                        // IN_MISSED 3 and OUT_MISSED 4. Any other value stays 0.
                        string iosCallType = "0";
                        if (info.CallType == BackupInfoParse.Helper.CallType.IN_ACCEPT)
                        {
                            iosCallType = "1";
                        }
                        else if (info.CallType == BackupInfoParse.Helper.CallType.IN_MISSED)
                        {
                            iosCallType = "3";
                        }
                        else if (info.CallType == BackupInfoParse.Helper.CallType.OUT_ACCEPT)
                        {
                            iosCallType = "2";
                        }
                        else if (info.CallType == BackupInfoParse.Helper.CallType.OUT_MISSED)
                        {
                            iosCallType = "4";
                        }
                        node_item_typedata.InnerText = iosCallType;
                        node_item_type1.AppendChild(node_item_typedata);
                        node_item_info.AppendChild(node_item_type1);

                        XmlElement node_item_duration = doc.CreateElement("item");
                        XmlElement node_item_durationindex = doc.CreateElement("index");
                        node_item_durationindex.InnerText = "5";
                        node_item_duration.AppendChild(node_item_durationindex);
                        XmlElement node_item_durationtype = doc.CreateElement("type");
                        node_item_durationtype.InnerText = "INT64";
                        node_item_duration.AppendChild(node_item_durationtype);
                        XmlElement node_item_durationdata = doc.CreateElement("data");
                        XmlAttribute node_item_duration_att = doc.CreateAttribute("length");
                        node_item_duration_att.Value = "8";
                        node_item_durationdata.Attributes.Append(node_item_duration_att);
                        // The duration is truncated to whole seconds, so 90.7 seconds is written
                        // as 90.
                        node_item_durationdata.InnerText = ((long)info.Duration.TotalSeconds).ToString();
                        node_item_duration.AppendChild(node_item_durationdata);
                        node_item_info.AppendChild(node_item_duration);

                        // Field 6 is typed INT and always holds "0", whatever the call's type.
                        XmlElement node_item_inOut1 = doc.CreateElement("item");
                        XmlElement node_item_typeindex1 = doc.CreateElement("index");
                        node_item_typeindex1.InnerText = "6";
                        node_item_inOut1.AppendChild(node_item_typeindex1);
                        XmlElement node_item_typetype1 = doc.CreateElement("type");
                        node_item_typetype1.InnerText = "INT";
                        node_item_inOut1.AppendChild(node_item_typetype1);
                        XmlElement node_item_typedata1 = doc.CreateElement("data");
                        XmlAttribute node_item_type_att1 = doc.CreateAttribute("length");
                        node_item_type_att1.Value = "4";
                        node_item_typedata1.Attributes.Append(node_item_type_att1);
                        node_item_typedata1.InnerText = "0";
                        node_item_inOut1.AppendChild(node_item_typedata1);
                        node_item_info.AppendChild(node_item_inOut1);

                        node_item_content.AppendChild(node_item_info);
                        node_items.AppendChild(node_item_content);
                    }
                    node_root.AppendChild(node_items);

                    // call.dat is written in the destination root. It is deleted first so the
                    // append writes just this document, without a byte order mark.
                    string filepath = Path.Combine(destDirectoryPath, "call.dat");
                    if (File.Exists(filepath)) File.Delete(filepath);
                    UTF8Encoding utf8 = new UTF8Encoding(false);
                    File.AppendAllText(filepath, doc.InnerXml, utf8);
                }
            }
        }
    }
}
