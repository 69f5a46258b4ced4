/*
 * Collects contacts from the *.vcf files directly inside the addressbook folder under
 * sourceDirectoryPath and writes them as one XML tree to contact.dat in destDirectoryPath.
 * CreateAddressBook runs the whole flow. It merges the lists that AddressBookHelper.LoadFile
 * returns into one list. It then builds an XmlDocument in memory in which every node is a numbered
 * item carrying an index, a type, and either a data value with a length attribute or a nested
 * items list. The file is saved only after the last contact is done. Photos go into a Faces folder
 * next to contact.dat while the tree is built, and Android and iOS contact types are mapped onto
 * shared integer codes and strings in one layout.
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
        /// Builds contact.dat from the vCard files under sourceDirectoryPath. backupinfo is handed
        /// to AddressBookHelper.LoadFile once per file. If the folder has no *.vcf files, or the
        /// files yield no contacts, the method returns without writing anything. In that case an
        /// existing contact.dat in destDirectoryPath is left as it is, because the delete only
        /// happens after a document has been built. targetDirectoryPath and backupitem are not read
        /// anywhere in this body.
        /// </summary>
        private static void CreateAddressBook(string sourceDirectoryPath,
            string destDirectoryPath,
            string targetDirectoryPath,
            BackupRestoreInfo backupinfo,
            BackupRestoreItem backupitem)
        {
            // The addressbook folder is created when it is missing, so the DirectoryInfo below
            // always refers to an existing directory. A freshly created folder is empty, so
            // GetFiles finds nothing and the method ends with no output.
            string addressFilepath = Path.Combine(sourceDirectoryPath, @"addressbook");
            if (!Directory.Exists(addressFilepath))
            {
                Directory.CreateDirectory(addressFilepath);
            }
            DirectoryInfo addressDirectory = new DirectoryInfo(addressFilepath);
            // GetFiles searches this folder only, not its subfolders. Contacts are merged in the
            // order the files come back, and that order becomes the order of the 302 structs in
            // the output.
            FileInfo[] vcffileCollection = addressDirectory.GetFiles("*.vcf");
            if ((vcffileCollection != null) && vcffileCollection.Length > 0)
            {
                // sumlist holds the contacts from all files in sequence. Nothing is deduplicated,
                // so a person present in two files becomes two separate 302 entries.
                List<IContactPerson> sumlist = new List<IContactPerson>();
                foreach (FileInfo vcffile in vcffileCollection)
                {
                    // A file whose list comes back null or empty adds nothing. The loop moves on
                    // to the next file instead of stopping.
                    List<IContactPerson> list = AddressBookHelper.LoadFile(backupinfo, vcffile.FullName);
                    if ((list != null) && list.Count > 0)
                    {
                        foreach (var p in list)
                        {
                            // Contacts are added one by one, keeping their order within each file
                            // after those from earlier files. For example, files with 2 and 3
                            // contacts give a sumlist of 5 in that order.
                            sumlist.Add(p);
                        }
                    }
                }
                // With at least one contact the document is built and contact.dat is replaced.
                // With none, the whole block is skipped.
                if ((sumlist != null) && sumlist.Count > 0)
                {
                    XmlDocument document = new XmlDocument();
                    // The declaration names UTF-8 and no standalone value. Because it is a child
                    // of the document, it becomes part of document.InnerXml and so reaches the
                    // file at the end.
                    XmlDeclaration dec = document.CreateXmlDeclaration("1.0", "UTF-8", string.Empty);
                    document.AppendChild(dec);
                    // The tree starts as root, holding version and category. These are followed by
                    // an items element with a single item 102 STRUCT that wraps every other field
                    // of the address book.
                    XmlElement root = document.CreateElement("root");
                    document.AppendChild(root);
                    XmlElement version = document.CreateElement("version");
                    // version and category are fixed text. They do not depend on the input or on
                    // how many contacts were loaded.
                    version.InnerText = "1";
                    root.AppendChild(version);

                    XmlElement category = document.CreateElement("category");
                    category.InnerText = "11";
                    root.AppendChild(category);

                    // This outer items element receives item 102 only at the very end, after the
                    // contacts are built. Until then it stays empty in the tree.
                    XmlElement items = document.CreateElement("items");
                    root.AppendChild(items);

                    // Item 102 is built detached. Its children are added over the whole method,
                    // and it is appended to items only as one of the final steps.
                    XmlElement item = document.CreateElement("item");

                    XmlElement index = document.CreateElement("index");
                    index.InnerText = "102";
                    item.AppendChild(index);

                    // Every value node follows one shape: an item with an index element, a type
                    // element, and a data element whose length attribute describes the text.
                    // STRUCT and LIST nodes replace data with a nested items element.
                    XmlElement type = document.CreateElement("type");
                    type.InnerText = @"STRUCT";
                    item.AppendChild(type);

                    XmlElement addressBookItems = document.CreateElement("items");
                    item.AppendChild(addressBookItems);

                    // Items 103 and 104 are STRING fields with length 0 and empty text. Items 105
                    // and 106 are BOOL fields with length 1 holding true and false. None of the
                    // four depends on the contacts.
                    XmlElement titem = document.CreateElement("item");
                    addressBookItems.AppendChild(titem);
                    XmlElement tindex = document.CreateElement("index");
                    tindex.InnerText = "103";
                    titem.AppendChild(tindex);

                    XmlElement ttype = document.CreateElement("type");
                    ttype.InnerText = @"STRING";
                    titem.AppendChild(ttype);

                    XmlElement tdata = document.CreateElement("data");
                    // Fixed-size values use literal lengths in this method: 0 for an empty string,
                    // 1 for BOOL and 4 for INT. Non-empty strings get their length from
                    // GetUTF8StringLength instead.
                    XmlAttribute tl = document.CreateAttribute("length");
                    tl.Value = "0";
                    tdata.Attributes.Append(tl);
                    tdata.InnerText = @"";
                    titem.AppendChild(tdata);

                    // The variables titem, tindex, ttype, tdata and tl are reused for each
                    // sibling. Every reuse receives a new element or attribute from CreateElement
                    // or CreateAttribute, so nodes already appended keep their values.
                    titem = document.CreateElement("item");
                    addressBookItems.AppendChild(titem);
                    tindex = document.CreateElement("index");
                    tindex.InnerText = "104";
                    titem.AppendChild(tindex);

                    ttype = document.CreateElement("type");
                    ttype.InnerText = @"STRING";
                    titem.AppendChild(ttype);

                    tdata = document.CreateElement("data");
                    tl = document.CreateAttribute("length");
                    tl.Value = "0";
                    tdata.Attributes.Append(tl);
                    tdata.InnerText = @"";
                    titem.AppendChild(tdata);

                    titem = document.CreateElement("item");
                    addressBookItems.AppendChild(titem);
                    tindex = document.CreateElement("index");
                    tindex.InnerText = "105";
                    titem.AppendChild(tindex);

                    ttype = document.CreateElement("type");
                    ttype.InnerText = @"BOOL";
                    titem.AppendChild(ttype);

                    // BOOL data is written as lower-case text with length 1. The contact field 308
                    // uses the same spelling.
                    tdata = document.CreateElement("data");
                    tl = document.CreateAttribute("length");
                    tl.Value = "1";
                    tdata.Attributes.Append(tl);
                    tdata.InnerText = @"true";
                    titem.AppendChild(tdata);

                    titem = document.CreateElement("item");
                    addressBookItems.AppendChild(titem);
                    tindex = document.CreateElement("index");
                    tindex.InnerText = "106";
                    titem.AppendChild(tindex);

                    ttype = document.CreateElement("type");
                    ttype.InnerText = @"BOOL";
                    titem.AppendChild(ttype);

                    tdata = document.CreateElement("data");
                    tl = document.CreateAttribute("length");
                    tl.Value = "1";
                    tdata.Attributes.Append(tl);
                    tdata.InnerText = @"false";
                    titem.AppendChild(tdata);

                    // List 201 is always written with an empty items element. No entries are ever
                    // added to list201Items.
                    titem = document.CreateElement("item");
                    addressBookItems.AppendChild(titem);
                    tindex = document.CreateElement("index");
                    tindex.InnerText = "201";
                    titem.AppendChild(tindex);

                    ttype = document.CreateElement("type");
                    ttype.InnerText = @"LIST";
                    titem.AppendChild(ttype);

                    XmlElement list201Items = document.CreateElement("items");
                    titem.AppendChild(list201Items);

                    // Item 301 is built detached and is only appended to addressBookItems after the
                    // contact loop. It therefore ends up as the last child inside item 102, after
                    // 103 to 106 and 201.
                    titem = document.CreateElement("item");

                    tindex = document.CreateElement("index");
                    tindex.InnerText = "301";
                    titem.AppendChild(tindex);

                    // Item 301 is typed LIST. Its items element is contactItems, which is filled
                    // per contact in the loop below.
                    ttype = document.CreateElement("type");
                    ttype.InnerText = @"LIST";
                    titem.AppendChild(ttype);

                    // contactItems collects one 302 STRUCT per contact, in sumlist order. It is attached
                    // to item 301 only after the loop.
                    XmlElement contactItems = document.CreateElement("items");

                    // One 302 STRUCT is built per contact. Its fields follow a fixed order: 303 to
                    // 309 as scalars, 311 and 313 as group lists, 320 as the name struct, then
                    // lists 341, 351, 361, 381, 391, 401 and 411. Every list header is appended
                    // even when the contact has nothing for it, so each contact carries the same
                    // set of list items, some with empty items.
                    foreach (var p in sumlist)
                    {
                        // contactItem is attached to contactItems before any of its fields exist.
                        // Later appends to contactFields still appear in the output because the
                        // DOM holds the nodes themselves, not snapshots of them.
                        XmlElement contactItem = document.CreateElement("item");

                        XmlElement itindex = document.CreateElement("index");
                        itindex.InnerText = "302";
                        contactItem.AppendChild(itindex);

                        XmlElement ittype = document.CreateElement("type");
                        ittype.InnerText = @"STRUCT";
                        contactItem.AppendChild(ittype);

                        XmlElement contactFields = document.CreateElement("items");
                        contactItem.AppendChild(contactFields);

                        contactItems.AppendChild(contactItem);

                        XmlElement titem1 = document.CreateElement("item");
                        XmlElement tindex1 = document.CreateElement("index");
                        tindex1.InnerText = "303";
                        titem1.AppendChild(tindex1);

                        XmlElement ttype1 = document.CreateElement("type");
                        ttype1.InnerText = @"STRUCT";
                        titem1.AppendChild(ttype1);

                        XmlElement tdata1 = document.CreateElement("data");
                        XmlAttribute tl1 = document.CreateAttribute("length");
                        tl1.Value = "4";
                        tdata1.Attributes.Append(tl1);
                        // Field 303 carries p.ID as the text ToString() gives, with the length
                        // attribute fixed at 4.
                        tdata1.InnerText = p.ID.ToString();
                        titem1.AppendChild(tdata1);

                        contactFields.AppendChild(titem1);

                        titem1 = document.CreateElement("item");
                        tindex1 = document.CreateElement("index");
                        tindex1.InnerText = "304";
                        titem1.AppendChild(tindex1);

                        ttype1 = document.CreateElement("type");
                        ttype1.InnerText = @"STRING";
                        titem1.AppendChild(ttype1);

                        tdata1 = document.CreateElement("data");
                        tl1 = document.CreateAttribute("length");

                        // A contact without a Note object writes an empty string to 304. When the
                        // object exists, its Note property is written as it is.
                        var note = p.Note == null ? string.Empty : p.Note.Note;

                        // The length attribute is computed by GetUTF8StringLength from the same
                        // variable that becomes InnerText, so the attribute and the text always
                        // describe one value. Any change to a field's text has to go through that
                        // variable to keep the two matched.
                        tl1.Value = GetUTF8StringLength(note);
                        tdata1.Attributes.Append(tl1);
                        tdata1.InnerText = note;
                        titem1.AppendChild(tdata1);

                        contactFields.AppendChild(titem1);

                        titem1 = document.CreateElement("item");
                        tindex1 = document.CreateElement("index");
                        tindex1.InnerText = "305";
                        titem1.AppendChild(tindex1);

                        ttype1 = document.CreateElement("type");
                        ttype1.InnerText = @"STRING";
                        titem1.AppendChild(ttype1);

                        tdata1 = document.CreateElement("data");
                        tl1 = document.CreateAttribute("length");

                        // department stays empty for any contact that is not an IOSContactPerson.
                        // Only that type supplies 305, and the same holds for 307 and the phonetic
                        // fields 325 to 327.
                        var department = string.Empty;
                        if(p is IOSContactPerson)
                        {
                            var ip = p as IOSContactPerson;
                            department = ip.Department;
                        }
                        tl1.Value = GetUTF8StringLength(department);
                        tdata1.Attributes.Append(tl1);
                        tdata1.InnerText = department;
                        titem1.AppendChild(tdata1);

                        contactFields.AppendChild(titem1);

                        titem1 = document.CreateElement("item");
                        tindex1 = document.CreateElement("index");
                        tindex1.InnerText = "306";
                        titem1.AppendChild(tindex1);

                        ttype1 = document.CreateElement("type");
                        ttype1.InnerText = @"STRING";
                        titem1.AppendChild(ttype1);

                        tdata1 = document.CreateElement("data");
                        tl1 = document.CreateAttribute("length");
                        // Field 306 is an empty STRING with length 0 for every contact. No contact
                        // property feeds it.
                        tl1.Value = "0";
                        tdata1.Attributes.Append(tl1);
                        tdata1.InnerText = @"";
                        titem1.AppendChild(tdata1);

                        contactFields.AppendChild(titem1);

                        titem1 = document.CreateElement("item");
                        tindex1 = document.CreateElement("index");
                        tindex1.InnerText = "307";
                        titem1.AppendChild(tindex1);

                        ttype1 = document.CreateElement("type");
                        ttype1.InnerText = @"STRING";
                        titem1.AppendChild(ttype1);

                        tdata1 = document.CreateElement("data");
                        tl1 = document.CreateAttribute("length");

                        // Field 307 takes JobTitle from IOSContactPerson. Any other contact type
                        // writes an empty string.
                        var jobTitle = string.Empty;
                        if(p is IOSContactPerson) {
                            var ip = p as IOSContactPerson;
                            jobTitle = ip.JobTitle;
                        }
                        tl1.Value = GetUTF8StringLength(jobTitle);
                        tdata1.Attributes.Append(tl1);
                        tdata1.InnerText = jobTitle;
                        titem1.AppendChild(tdata1);

                        contactFields.AppendChild(titem1);

                        titem1 = document.CreateElement("item");
                        tindex1 = document.CreateElement("index");
                        tindex1.InnerText = "308";
                        titem1.AppendChild(tindex1);

                        ttype1 = document.CreateElement("type");
                        ttype1.InnerText = @"BOOL";
                        titem1.AppendChild(ttype1);

                        tdata1 = document.CreateElement("data");
                        tl1 = document.CreateAttribute("length");
                        tl1.Value = "1";
                        tdata1.Attributes.Append(tl1);
                        // Starred is turned into lower-case text, so a bool becomes true or false.
                        // This matches the spelling of items 105 and 106.
                        tdata1.InnerText = p.Starred.ToString().ToLower();
                        titem1.AppendChild(tdata1);

                        contactFields.AppendChild(titem1);

                        titem1 = document.CreateElement("item");
                        tindex1 = document.CreateElement("index");
                        tindex1.InnerText = "309";
                        titem1.AppendChild(tindex1);

                        ttype1 = document.CreateElement("type");
                        ttype1.InnerText = @"STRING";
                        titem1.AppendChild(ttype1);

                        tdata1 = document.CreateElement("data");
                        tl1 = document.CreateAttribute("length");

                        // Field 309 stays empty unless the contact has a Photo whose Data is not
                        // null. In that case it holds only the file name, without the folder.
                        var phototitle = string.Empty;
                        if(p.Photo!=null && p.Photo.Data!=null){
                            // Faces sits beside contact.dat in destDirectoryPath. It is created on
                            // the first contact that has photo data, so no folder appears when no
                            // contact has one.
                            var photofilepath=Path.Combine(destDirectoryPath,@"Faces");
                            if(!Directory.Exists(photofilepath)){
                                Directory.CreateDirectory(photofilepath);
                            }
                            // Each photo gets a fresh GUID name. Default Guid formatting gives 36
                            // characters, so the braces make 38 and .jpg brings the name to 42.
                            // Two contacts therefore do not end up sharing one image file.
                            phototitle=@"{"+Guid.NewGuid()+@"}.jpg";
                            // The image is written to disk while the XML is still being built. A
                            // failure here throws out of the method before contact.dat is written,
                            // and any photos saved so far stay on disk. GDI+ opens the file itself,
                            // so it gets the full path, in which Mono's MONO_IOMAP has already
                            // turned backslashes into separators.
                            p.Photo.Data.Save(Path.GetFullPath(Path.Combine(photofilepath,phototitle)));
                        }

                        // For a contact without a photo, phototitle is still the empty string, so
                        // 309 is written with the length GetUTF8StringLength gives for empty text.
                        tl1.Value = GetUTF8StringLength(phototitle);
                        tdata1.Attributes.Append(tl1);
                        tdata1.InnerText = phototitle;
                        titem1.AppendChild(tdata1);

                        contactFields.AppendChild(titem1);

                        // List 311 holds the contact's group IDs as INT entries with index 312.
                        // The list item is appended even when Groups is null or empty, in which
                        // case its items element stays empty.
                        titem1 = document.CreateElement("item");
                        tindex1 = document.CreateElement("index");
                        tindex1.InnerText = "311";
                        titem1.AppendChild(tindex1);

                        ttype1 = document.CreateElement("type");
                        ttype1.InnerText = @"LIST";
                        titem1.AppendChild(ttype1);

                        XmlElement groupIdItems = document.CreateElement("items");
                        titem1.AppendChild(groupIdItems);

                        contactFields.AppendChild(titem1);

                        if((p.Groups!=null) && p.Groups.Count>0){
                            foreach(var q in p.Groups.Keys){
                                titem1 = document.CreateElement("item");
                                tindex1 = document.CreateElement("index");
                                tindex1.InnerText = "312";
                                titem1.AppendChild(tindex1);

                                ttype1 = document.CreateElement("type");
                                ttype1.InnerText = @"INT";
                                titem1.AppendChild(ttype1);

                                tdata1 = document.CreateElement("data");
                                tl1 = document.CreateAttribute("length");
                                tl1.Value = "4";
                                tdata1.Attributes.Append(tl1);
                                // Each group key q is written as decimal text with a fixed length
                                // of 4.
                                tdata1.InnerText = q.ToString();
                                titem1.AppendChild(tdata1);

                                groupIdItems.AppendChild(titem1);
                            }
                        }

                        titem1 = document.CreateElement("item");
                        tindex1 = document.CreateElement("index");
                        tindex1.InnerText = "313";
                        titem1.AppendChild(tindex1);

                        ttype1 = document.CreateElement("type");
                        ttype1.InnerText = @"LIST";
                        titem1.AppendChild(ttype1);

                        // List 313 mirrors 311 but carries group names, as STRING entries with
                        // index 314.
                        XmlElement groupNameItems = document.CreateElement("items");
                        titem1.AppendChild(groupNameItems);

                        contactFields.AppendChild(titem1);

                        // This second pass walks the same Keys in the same order. As long as
                        // Groups is not changed in between, the nth 312 entry and the nth 314
                        // entry describe one group. For example, keys 7 and 9 give 311 = [7, 9]
                        // and 313 = [name of 7, name of 9].
                        if((p.Groups!=null) && p.Groups.Count>0){
                            foreach(var q in p.Groups.Keys){
                                var group=p.Groups[q];
                                titem1 = document.CreateElement("item");
                                tindex1 = document.CreateElement("index");
                                tindex1.InnerText = "314";
                                titem1.AppendChild(tindex1);

                                ttype1 = document.CreateElement("type");
                                ttype1.InnerText = @"STRING";
                                titem1.AppendChild(ttype1);

                                tdata1 = document.CreateElement("data");
                                tl1 = document.CreateAttribute("length");
                                // group.Name is looked up through the indexer with the same key
                                // that 311 wrote, and it is written directly as the 314 text.
                                tl1.Value = GetUTF8StringLength(group.Name);
                                tdata1.Attributes.Append(tl1);
                                tdata1.InnerText = group.Name;
                                titem1.AppendChild(tdata1);

                                groupNameItems.AppendChild(titem1);
                            }
                        }

                        // Struct 320 holds the name parts. It is appended to the contact first and
                        // then filled through nameItems, so its children follow in index order 321 to
                        // 331.
                        titem1 = document.CreateElement("item");
                        // The contact's 320 struct is appended here, after lists 311 and 313. It
                        // therefore sits between the group lists and phone list 341 in the
                        // contact's fields.
                        contactFields.AppendChild(titem1);

                        tindex1 = document.CreateElement("index");
                        tindex1.InnerText = "320";
                        titem1.AppendChild(tindex1);

                        ttype1 = document.CreateElement("type");
                        ttype1.InnerText = @"STRUCT";
                        titem1.AppendChild(ttype1);

                        XmlElement nameItems=document.CreateElement("items");
                        titem1.AppendChild(nameItems);

                        titem1 = document.CreateElement("item");
                        tindex1 = document.CreateElement("index");
                        tindex1.InnerText = "321";
                        titem1.AppendChild(tindex1);

                        ttype1 = document.CreateElement("type");
                        ttype1.InnerText = @"STRING";
                        titem1.AppendChild(ttype1);

                        tdata1 = document.CreateElement("data");
                        tl1 = document.CreateAttribute("length");

                        // Field 321 receives the full name. A null Name or an empty value writes
                        // an empty string.
                        var fullName=string.Empty;
                        if((p.Name!=null) && (!string.IsNullOrEmpty(p.Name.FullName))){
                            fullName=p.Name.FullName;
                        }

                        tl1.Value = GetUTF8StringLength(fullName);
                        tdata1.Attributes.Append(tl1);
                        tdata1.InnerText = fullName;
                        titem1.AppendChild(tdata1);

                        nameItems.AppendChild(titem1);

                        titem1 = document.CreateElement("item");
                        tindex1 = document.CreateElement("index");
                        tindex1.InnerText = "322";
                        titem1.AppendChild(tindex1);

                        ttype1 = document.CreateElement("type");
                        ttype1.InnerText = @"STRING";
                        titem1.AppendChild(ttype1);

                        tdata1 = document.CreateElement("data");
                        tl1 = document.CreateAttribute("length");

                        // Fields 322, 323 and 324 follow the same rule as 321: a null Name, or a
                        // null or empty name part, writes an empty string.
                        var lastName=string.Empty;
                        if((p.Name!=null) && (!string.IsNullOrEmpty(p.Name.LastName))){
                            lastName=p.Name.LastName;
                        }

                        tl1.Value = GetUTF8StringLength(lastName);
                        tdata1.Attributes.Append(tl1);
                        tdata1.InnerText = lastName;
                        titem1.AppendChild(tdata1);

                        nameItems.AppendChild(titem1);

                        titem1 = document.CreateElement("item");
                        tindex1 = document.CreateElement("index");
                        tindex1.InnerText = "323";
                        titem1.AppendChild(tindex1);

                        ttype1 = document.CreateElement("type");
                        ttype1.InnerText = @"STRING";
                        titem1.AppendChild(ttype1);

                        tdata1 = document.CreateElement("data");
                        tl1 = document.CreateAttribute("length");

                        var firstName=string.Empty;
                        if((p.Name!=null) && (!string.IsNullOrEmpty(p.Name.FirstName))){
                            firstName=p.Name.FirstName;
                        }

                        tl1.Value = GetUTF8StringLength(firstName);
                        tdata1.Attributes.Append(tl1);
                        tdata1.InnerText = firstName;
                        titem1.AppendChild(tdata1);

                        nameItems.AppendChild(titem1);

                        titem1 = document.CreateElement("item");
                        tindex1 = document.CreateElement("index");
                        tindex1.InnerText = "324";
                        titem1.AppendChild(tindex1);

                        ttype1 = document.CreateElement("type");
                        ttype1.InnerText = @"STRING";
                        titem1.AppendChild(ttype1);

                        tdata1 = document.CreateElement("data");
                        tl1 = document.CreateAttribute("length");

                        var middleName=string.Empty;
                        if((p.Name!=null) && (!string.IsNullOrEmpty(p.Name.MiddleName))){
                            middleName=p.Name.MiddleName;
                        }

                        tl1.Value = GetUTF8StringLength(middleName);
                        tdata1.Attributes.Append(tl1);
                        tdata1.InnerText = middleName;
                        titem1.AppendChild(tdata1);

                        nameItems.AppendChild(titem1);

                        titem1 = document.CreateElement("item");
                        tindex1 = document.CreateElement("index");
                        tindex1.InnerText = "325";
                        titem1.AppendChild(tindex1);

                        ttype1 = document.CreateElement("type");
                        ttype1.InnerText = @"STRING";
                        titem1.AppendChild(ttype1);

                        tdata1 = document.CreateElement("data");
                        tl1 = document.CreateAttribute("length");

                        // The three phonetic fields 325 to 327 read FirstPhonetic, MiddlePhonetic
                        // and LastPhonetic from IOSContactPerson only. Other contact types leave
                        // all three empty.
                        var firstPhonetic=string.Empty;
                        if(p is IOSContactPerson){
                            var ip=p as IOSContactPerson;
                            firstPhonetic=ip.FirstPhonetic;
                        }

                        tl1.Value = GetUTF8StringLength(firstPhonetic);
                        tdata1.Attributes.Append(tl1);
                        tdata1.InnerText = firstPhonetic;
                        titem1.AppendChild(tdata1);

                        nameItems.AppendChild(titem1);

                        titem1 = document.CreateElement("item");
                        tindex1 = document.CreateElement("index");
                        tindex1.InnerText = "326";
                        titem1.AppendChild(tindex1);

                        ttype1 = document.CreateElement("type");
                        ttype1.InnerText = @"STRING";
                        titem1.AppendChild(ttype1);

                        tdata1 = document.CreateElement("data");
                        tl1 = document.CreateAttribute("length");

                        var middlePhonetic=string.Empty;
                        if(p is IOSContactPerson){
                            var ip=p as IOSContactPerson;
                            middlePhonetic=ip.MiddlePhonetic;
                        }

                        tl1.Value = GetUTF8StringLength(middlePhonetic);
                        tdata1.Attributes.Append(tl1);
                        tdata1.InnerText = middlePhonetic;
                        titem1.AppendChild(tdata1);

                        nameItems.AppendChild(titem1);

                        titem1 = document.CreateElement("item");
                        tindex1 = document.CreateElement("index");
                        tindex1.InnerText = "327";
                        titem1.AppendChild(tindex1);

                        ttype1 = document.CreateElement("type");
                        ttype1.InnerText = @"STRING";
                        titem1.AppendChild(ttype1);

                        tdata1 = document.CreateElement("data");
                        tl1 = document.CreateAttribute("length");

                        var lastPhonetic=string.Empty;
                        if(p is IOSContactPerson){
                            var ip=p as IOSContactPerson;
                            lastPhonetic=ip.LastPhonetic;
                        }

                        tl1.Value = GetUTF8StringLength(lastPhonetic);
                        tdata1.Attributes.Append(tl1);
                        tdata1.InnerText = lastPhonetic;
                        titem1.AppendChild(tdata1);

                        nameItems.AppendChild(titem1);

                        titem1 = document.CreateElement("item");
                        tindex1 = document.CreateElement("index");
                        tindex1.InnerText = "328";
                        titem1.AppendChild(tindex1);

                        ttype1 = document.CreateElement("type");
                        ttype1.InnerText = @"INT";
                        titem1.AppendChild(ttype1);

                        tdata1 = document.CreateElement("data");
                        tl1 = document.CreateAttribute("length");
                        tl1.Value = "4";
                        tdata1.Attributes.Append(tl1);
                        // Field 328 is an INT fixed at 0 with length 4 for every contact. No
                        // contact property feeds it.
                        tdata1.InnerText = "0";
                        titem1.AppendChild(tdata1);

                        nameItems.AppendChild(titem1);

                        titem1 = document.CreateElement("item");
                        tindex1 = document.CreateElement("index");
                        tindex1.InnerText = "329";
                        titem1.AppendChild(tindex1);

                        ttype1 = document.CreateElement("type");
                        ttype1.InnerText = @"STRING";
                        titem1.AppendChild(ttype1);

                        tdata1 = document.CreateElement("data");
                        tl1 = document.CreateAttribute("length");

                        var nickName=string.Empty;
                        // Field 329 needs both an IOSContactPerson and a non-null NickName object.
                        // The nickname text comes from that object's Name property.
                        if(p is IOSContactPerson && ((p as IOSContactPerson).NickName!=null)){
                            nickName=(p as IOSContactPerson).NickName.Name;
                        }

                        tl1.Value = GetUTF8StringLength(nickName);
                        tdata1.Attributes.Append(tl1);
                        tdata1.InnerText = nickName;
                        titem1.AppendChild(tdata1);

                        nameItems.AppendChild(titem1);

                        titem1 = document.CreateElement("item");
                        tindex1 = document.CreateElement("index");
                        tindex1.InnerText = "330";
                        titem1.AppendChild(tindex1);

                        ttype1 = document.CreateElement("type");
                        ttype1.InnerText = @"STRING";
                        titem1.AppendChild(ttype1);

                        tdata1 = document.CreateElement("data");
                        tl1 = document.CreateAttribute("length");

                        var prefix=string.Empty;
                        // Unlike 321 to 324, fields 330 and 331 only check that Name exists.
                        // HonorificPerfix and HonorificSuffix are then taken as they are, with no
                        // empty-string check.
                        if(p.Name!=null){
                            prefix=p.Name.HonorificPerfix;
                        }

                        tl1.Value = GetUTF8StringLength(prefix);
                        tdata1.Attributes.Append(tl1);
                        tdata1.InnerText = prefix;
                        titem1.AppendChild(tdata1);

                        nameItems.AppendChild(titem1);

                        titem1 = document.CreateElement("item");
                        tindex1 = document.CreateElement("index");
                        tindex1.InnerText = "331";
                        titem1.AppendChild(tindex1);

                        ttype1 = document.CreateElement("type");
                        ttype1.InnerText = @"STRING";
                        titem1.AppendChild(ttype1);

                        tdata1 = document.CreateElement("data");
                        tl1 = document.CreateAttribute("length");

                        var suffix=string.Empty;
                        if(p.Name!=null){
                            suffix=p.Name.HonorificSuffix;
                        }

                        tl1.Value = GetUTF8StringLength(suffix);
                        tdata1.Attributes.Append(tl1);
                        tdata1.InnerText = suffix;
                        titem1.AppendChild(tdata1);

                        nameItems.AppendChild(titem1);

                        titem1 = document.CreateElement("item");
                        // List 341 holds one 342 STRUCT per phone. The header is appended before
                        // the loop, so a contact without phones still gets an empty 341.
                        contactFields.AppendChild(titem1);

                        tindex1 = document.CreateElement("index");
                        tindex1.InnerText = "341";
                        titem1.AppendChild(tindex1);

                        ttype1 = document.CreateElement("type");
                        ttype1.InnerText = @"LIST";
                        titem1.AppendChild(ttype1);

                        XmlElement phoneItems=document.CreateElement("items");
                        titem1.AppendChild(phoneItems);

                        if((p.Phones!=null) && (p.Phones.Count>0)){
                            // Each phone struct has four fields in this order: 343 type code, 344
                            // label, 345 number and 340 key. The key's index is one below the
                            // list's index, a pattern repeated by 350, 360, 380, 400 and 410. In
                            // every such struct the key comes last, after the higher-numbered
                            // fields.
                            foreach(var s in p.Phones){
                                var entry=document.CreateElement("item");
                                phoneItems.AppendChild(entry);

                                var entryIndex=document.CreateElement("index");
                                entryIndex.InnerText="342";
                                entry.AppendChild(entryIndex);

                                var entryType=document.CreateElement("type");
                                entryType.InnerText="STRUCT";
                                entry.AppendChild(entryType);

                                var entryItems=document.CreateElement("items");
                                entry.AppendChild(entryItems);

                            titem1 = document.CreateElement("item");
                            tindex1 = document.CreateElement("index");
                            tindex1.InnerText = "343";
                            titem1.AppendChild(tindex1);

                            ttype1 = document.CreateElement("type");
                            ttype1.InnerText = @"INT";
                            titem1.AppendChild(ttype1);

                            tdata1 = document.CreateElement("data");
                            tl1 = document.CreateAttribute("length");

                            // typeCode starts at -1 and stays -1 when the enum value matches no
                            // case. Both platforms share one table: custom 0, home 1, mobile 2,
                            // work 3, work fax 4, home fax 5, pager 6 and other 7. iOS adds iPhone
                            // 8, main 9 and other fax 10. For example, an iOS Work phone and an
                            // Android WorkTel both give 3.
                            var typeCode=-1;
                            if(s is AndroidPhone){
                                switch((s as AndroidPhone).Type){
                                    case AndroidPhoneTypes.CustomTel:typeCode=0;break;
                                    case AndroidPhoneTypes.HomeTel:typeCode=1;break;
                                    case AndroidPhoneTypes.MobileTel:typeCode=2;break;
                                    case AndroidPhoneTypes.WorkTel:typeCode=3;break;
                                    case AndroidPhoneTypes.WorkFax:typeCode=4;break;
                                    case AndroidPhoneTypes.HomeFax:typeCode=5;break;
                                    case AndroidPhoneTypes.Pager:typeCode=6;break;
                                    case AndroidPhoneTypes.OtherTel:typeCode=7;break;
                                }
                            }else{
                                switch((s as IOSPhone).PhoneType){
                                    case IOSPhoneType.Mobile:typeCode=2;break;
                                    case IOSPhoneType.iPhone:typeCode=8;break;
                                    case IOSPhoneType.Home:typeCode=1;break;
                                    case IOSPhoneType.Work:typeCode=3;break;
                                    case IOSPhoneType.Main:typeCode=9;break;
                                    case IOSPhoneType.HomeFAX:typeCode=5;break;
                                    case IOSPhoneType.WorkFAX:typeCode=4;break;
                                    case IOSPhoneType.Pager:typeCode=6;break;
                                    case IOSPhoneType.Other:typeCode=7;break;
                                    case IOSPhoneType.OtherFAX:typeCode=10;break;
                                    case IOSPhoneType.Custom:typeCode=0;break;
                                }
                            }

                            // The INT length is fixed at 4 whatever the code. A code of -1 is
                            // written as the text -1 with length 4.
                            tl1.Value = "4";
                            tdata1.Attributes.Append(tl1);
                            tdata1.InnerText = typeCode.ToString();
                            titem1.AppendChild(tdata1);

                            entryItems.AppendChild(titem1);

                            titem1 = document.CreateElement("item");
                            tindex1 = document.CreateElement("index");
                            tindex1.InnerText = "344";
                            titem1.AppendChild(tindex1);

                            ttype1 = document.CreateElement("type");
                            ttype1.InnerText = @"STRING";
                            titem1.AppendChild(ttype1);

                            tdata1 = document.CreateElement("data");
                            tl1 = document.CreateAttribute("length");

                            // The label is read from whichever platform type the phone is, using
                            // the same AndroidPhone test as the type code above.
                            var tlabel=string.Empty;
                            if(s is AndroidPhone){
                                tlabel=(s as AndroidPhone).Label;
                            }else{
                                tlabel=(s as IOSPhone).Label;
                            }

                            tl1.Value = GetUTF8StringLength(tlabel);
                            tdata1.Attributes.Append(tl1);
                            tdata1.InnerText = tlabel;
                            titem1.AppendChild(tdata1);

                            entryItems.AppendChild(titem1);

                            titem1 = document.CreateElement("item");
                            tindex1 = document.CreateElement("index");
                            tindex1.InnerText = "345";
                            titem1.AppendChild(tindex1);

                            ttype1 = document.CreateElement("type");
                            ttype1.InnerText = @"STRING";
                            titem1.AppendChild(ttype1);

                            tdata1 = document.CreateElement("data");
                            tl1 = document.CreateAttribute("length");

                            // Number is read from the common phone type without a cast, so both
                            // platforms fill 345 the same way.
                            tl1.Value = GetUTF8StringLength(s.Number);
                            tdata1.Attributes.Append(tl1);
                            tdata1.InnerText = s.Number;
                            titem1.AppendChild(tdata1);

                            entryItems.AppendChild(titem1);

                            titem1 = document.CreateElement("item");
                            tindex1 = document.CreateElement("index");
                            tindex1.InnerText = "340";
                            titem1.AppendChild(tindex1);

                            ttype1 = document.CreateElement("type");
                            ttype1.InnerText = @"STRING";
                            titem1.AppendChild(ttype1);

                            tdata1 = document.CreateElement("data");
                            tl1 = document.CreateAttribute("length");

                            // Only IOSPhone supplies a key. Android phones write an empty 340.
                            var key=string.Empty;
                            if(s is IOSPhone){
                                key=(s as IOSPhone).Key;
                            }

                            tl1.Value = GetUTF8StringLength(key);
                            tdata1.Attributes.Append(tl1);
                            tdata1.InnerText = key;
                            titem1.AppendChild(tdata1);

                            entryItems.AppendChild(titem1);

                            }
                        }

                        titem1 = document.CreateElement("item");
                        contactFields.AppendChild(titem1);

                        tindex1 = document.CreateElement("index");
                        tindex1.InnerText = "351";
                        titem1.AppendChild(tindex1);

                        ttype1 = document.CreateElement("type");
                        ttype1.InnerText = @"LIST";
                        titem1.AppendChild(ttype1);

                        // List 351 holds one 352 STRUCT per email address, with 353 type, 354
                        // label, 355 address and 350 key, in that order.
                        XmlElement emailItems=document.CreateElement("items");
                        titem1.AppendChild(emailItems);

                        if((p.Emails!=null) && (p.Emails.Count>0)){
                            foreach(var s in p.Emails){
                                var entry=document.CreateElement("item");
                                emailItems.AppendChild(entry);

                                var entryIndex=document.CreateElement("index");
                                entryIndex.InnerText="352";
                                entry.AppendChild(entryIndex);

                                var entryType=document.CreateElement("type");
                                entryType.InnerText="STRUCT";
                                entry.AppendChild(entryType);

                                var entryItems=document.CreateElement("items");
                                entry.AppendChild(entryItems);

                            titem1 = document.CreateElement("item");
                            tindex1 = document.CreateElement("index");
                            tindex1.InnerText = "353";
                            titem1.AppendChild(tindex1);

                            ttype1 = document.CreateElement("type");
                            ttype1.InnerText = @"INT";
                            titem1.AppendChild(ttype1);

                            tdata1 = document.CreateElement("data");
                            tl1 = document.CreateAttribute("length");

                            // Emails use their own table, not the phone table: custom 0, home 1,
                            // work 2, other 3, and mobile 4 for Android only. So work is 2 here
                            // but 3 for phones. An unmatched value leaves -1.
                            var typeCode=-1;
                            if(s is AndroidEmail){
                                switch((s as AndroidEmail).Type){
                                    case AndroidEmailTypes.Custom:typeCode=0;break;
                                    case AndroidEmailTypes.Home:typeCode=1;break;
                                    case AndroidEmailTypes.Work:typeCode=2;break;
                                    case AndroidEmailTypes.Other:typeCode=3;break;
                                    case AndroidEmailTypes.Mobile:typeCode=4;break;
                                }
                            }else{
                                switch((s as IOSEmail).EmailType){
                                    case IOSEmailType.Home:typeCode=1;break;
                                    case IOSEmailType.Work:typeCode=2;break;
                                    case IOSEmailType.Other:typeCode=3;break;
                                    case IOSEmailType.Custom:typeCode=0;break;
                                }
                            }

                            tl1.Value = "4";
                            tdata1.Attributes.Append(tl1);
                            tdata1.InnerText = typeCode.ToString();
                            titem1.AppendChild(tdata1);

                            entryItems.AppendChild(titem1);

                            titem1 = document.CreateElement("item");
                            tindex1 = document.CreateElement("index");
                            tindex1.InnerText = "354";
                            titem1.AppendChild(tindex1);

                            ttype1 = document.CreateElement("type");
                            ttype1.InnerText = @"STRING";
                            titem1.AppendChild(ttype1);

                            tdata1 = document.CreateElement("data");
                            tl1 = document.CreateAttribute("length");

                            var tlabel=string.Empty;
                            if(s is AndroidEmail){
                                tlabel=(s as AndroidEmail).Label;
                            }else{
                                tlabel=(s as IOSEmail).Label;
                            }

                            tl1.Value = GetUTF8StringLength(tlabel);
                            tdata1.Attributes.Append(tl1);
                            tdata1.InnerText = tlabel;
                            titem1.AppendChild(tdata1);

                            entryItems.AppendChild(titem1);

                            titem1 = document.CreateElement("item");
                            tindex1 = document.CreateElement("index");
                            tindex1.InnerText = "355";
                            titem1.AppendChild(tindex1);

                            ttype1 = document.CreateElement("type");
                            ttype1.InnerText = @"STRING";
                            titem1.AppendChild(ttype1);

                            tdata1 = document.CreateElement("data");
                            tl1 = document.CreateAttribute("length");

                            // The address text is read from Value on the common email type, so 355
                            // needs no platform cast.
                            tl1.Value = GetUTF8StringLength(s.Value);
                            tdata1.Attributes.Append(tl1);
                            tdata1.InnerText = s.Value;
                            titem1.AppendChild(tdata1);

                            entryItems.AppendChild(titem1);

                            titem1 = document.CreateElement("item");
                            tindex1 = document.CreateElement("index");
                            tindex1.InnerText = "350";
                            titem1.AppendChild(tindex1);

                            ttype1 = document.CreateElement("type");
                            ttype1.InnerText = @"STRING";
                            titem1.AppendChild(ttype1);

                            tdata1 = document.CreateElement("data");
                            tl1 = document.CreateAttribute("length");

                            var key=string.Empty;
                            // Unlike phones, both email types carry a Key, so 350 is filled
                            // whichever platform the entry comes from.
                            if(s is AndroidEmail){
                                key=(s as AndroidEmail).Key;
                            }else{
                                key=(s as IOSEmail).Key;
                            }
                            
                            tl1.Value = GetUTF8StringLength(key);
                            tdata1.Attributes.Append(tl1);
                            tdata1.InnerText = key;
                            titem1.AppendChild(tdata1);

                            entryItems.AppendChild(titem1);

                            }
                        }

                        titem1 = document.CreateElement("item");
                        contactFields.AppendChild(titem1);

                        tindex1 = document.CreateElement("index");
                        tindex1.InnerText = "361";
                        titem1.AppendChild(tindex1);

                        ttype1 = document.CreateElement("type");
                        ttype1.InnerText = @"LIST";
                        titem1.AppendChild(ttype1);

                        // List 361 holds one 362 STRUCT per postal address. Its fields run 363 to
                        // 371 in order, with key 360 last.
                        XmlElement addressItems=document.CreateElement("items");
                        titem1.AppendChild(addressItems);

                        if((p.PostalAddresses!=null) && (p.PostalAddresses.Count>0)){
                            foreach(var s in p.PostalAddresses){
                                var entry=document.CreateElement("item");
                                addressItems.AppendChild(entry);

                                var entryIndex=document.CreateElement("index");
                                entryIndex.InnerText="362";
                                entry.AppendChild(entryIndex);

                                var entryType=document.CreateElement("type");
                                entryType.InnerText="STRUCT";
                                entry.AppendChild(entryType);

                                var entryItems=document.CreateElement("items");
                                entry.AppendChild(entryItems);

                            titem1 = document.CreateElement("item");
                            tindex1 = document.CreateElement("index");
                            tindex1.InnerText = "363";
                            titem1.AppendChild(tindex1);

                            ttype1 = document.CreateElement("type");
                            ttype1.InnerText = @"INT";
                            titem1.AppendChild(ttype1);

                            tdata1 = document.CreateElement("data");
                            tl1 = document.CreateAttribute("length");

                            // Address type codes are custom 0, home 1, work 2 and other 3,
                            // identical on both platforms. Anything unmatched stays -1.
                            var typeCode=-1;
                            if(s is AndroidPostalAddress){
                                switch((s as AndroidPostalAddress).Type){
                                    case AndroidPostalAddressTypes.Custom:typeCode=0;break;
                                    case AndroidPostalAddressTypes.Home:typeCode=1;break;
                                    case AndroidPostalAddressTypes.Work:typeCode=2;break;
                                    case AndroidPostalAddressTypes.Other:typeCode=3;break;
                                }
                            }else{
                                switch((s as IOSPostalAddress).AddressType){
                                    case PostalAddressType.Home:typeCode=1;break;
                                    case PostalAddressType.Work:typeCode=2;break;
                                    case PostalAddressType.Other:typeCode=3;break;
                                    case PostalAddressType.Custom:typeCode=0;break;
                                }
                            }

                            tl1.Value = "4";
                            tdata1.Attributes.Append(tl1);
                            tdata1.InnerText = typeCode.ToString();
                            titem1.AppendChild(tdata1);

                            entryItems.AppendChild(titem1);

                            titem1 = document.CreateElement("item");
                            tindex1 = document.CreateElement("index");
                            tindex1.InnerText = "364";
                            titem1.AppendChild(tindex1);

                            ttype1 = document.CreateElement("type");
                            ttype1.InnerText = @"STRING";
                            titem1.AppendChild(ttype1);

                            tdata1 = document.CreateElement("data");
                            tl1 = document.CreateAttribute("length");

                            var tlabel=string.Empty;
                            if(s is AndroidPostalAddress){
                                tlabel=(s as AndroidPostalAddress).Label;
                            }else{
                                tlabel=(s as IOSPostalAddress).Label;
                            }

                            tl1.Value = GetUTF8StringLength(tlabel);
                            tdata1.Attributes.Append(tl1);
                            tdata1.InnerText = tlabel;
                            titem1.AppendChild(tdata1);

                            entryItems.AppendChild(titem1);

                            titem1 = document.CreateElement("item");
                            tindex1 = document.CreateElement("index");
                            tindex1.InnerText = "365";
                            titem1.AppendChild(tindex1);

                            ttype1 = document.CreateElement("type");
                            ttype1.InnerText = @"STRING";
                            titem1.AppendChild(ttype1);

                            tdata1 = document.CreateElement("data");
                            tl1 = document.CreateAttribute("length");

                            // Province, city and street come from the same-named properties on
                            // either platform type and fill 365, 366 and 367.
                            var province=string.Empty;
                            if(s is AndroidPostalAddress){
                                province=(s as AndroidPostalAddress).Province;
                            }else{
                                province=(s as IOSPostalAddress).Province;
                            }

                            tl1.Value = GetUTF8StringLength(province);
                            tdata1.Attributes.Append(tl1);
                            tdata1.InnerText = province;
                            titem1.AppendChild(tdata1);

                            entryItems.AppendChild(titem1);

                            titem1 = document.CreateElement("item");
                            tindex1 = document.CreateElement("index");
                            tindex1.InnerText = "366";
                            titem1.AppendChild(tindex1);

                            ttype1 = document.CreateElement("type");
                            ttype1.InnerText = @"STRING";
                            titem1.AppendChild(ttype1);

                            tdata1 = document.CreateElement("data");
                            tl1 = document.CreateAttribute("length");

                            var city=string.Empty;
                            if(s is AndroidPostalAddress){
                                city=(s as AndroidPostalAddress).City;
                            }else{
                                city=(s as IOSPostalAddress).City;
                            }

                            tl1.Value = GetUTF8StringLength(city);
                            tdata1.Attributes.Append(tl1);
                            tdata1.InnerText = city;
                            titem1.AppendChild(tdata1);

                            entryItems.AppendChild(titem1);

                            titem1 = document.CreateElement("item");
                            tindex1 = document.CreateElement("index");
                            tindex1.InnerText = "367";
                            titem1.AppendChild(tindex1);

                            ttype1 = document.CreateElement("type");
                            ttype1.InnerText = @"STRING";
                            titem1.AppendChild(ttype1);

                            tdata1 = document.CreateElement("data");
                            tl1 = document.CreateAttribute("length");

                            var street=string.Empty;
                            if(s is AndroidPostalAddress){
                                street=(s as AndroidPostalAddress).Street;
                            }else{
                                street=(s as IOSPostalAddress).Street;
                            }

                            tl1.Value = GetUTF8StringLength(street);
                            tdata1.Attributes.Append(tl1);
                            tdata1.InnerText = street;
                            titem1.AppendChild(tdata1);

                            entryItems.AppendChild(titem1);

                            titem1 = document.CreateElement("item");
                            tindex1 = document.CreateElement("index");
                            tindex1.InnerText = "368";
                            titem1.AppendChild(tindex1);

                            ttype1 = document.CreateElement("type");
                            ttype1.InnerText = @"STRING";
                            titem1.AppendChild(ttype1);

                            tdata1 = document.CreateElement("data");
                            tl1 = document.CreateAttribute("length");

                            // The postal code is ZipCode on Android and Postcode on iOS. Both fill
                            // 368.
                            var zipCode=string.Empty;
                            if(s is AndroidPostalAddress){
                                zipCode=(s as AndroidPostalAddress).ZipCode;
                            }else{
                                zipCode=(s as IOSPostalAddress).Postcode;
                            }

                            tl1.Value = GetUTF8StringLength(zipCode);
                            tdata1.Attributes.Append(tl1);
                            tdata1.InnerText = zipCode;
                            titem1.AppendChild(tdata1);

                            entryItems.AppendChild(titem1);

                            titem1 = document.CreateElement("item");
                            tindex1 = document.CreateElement("index");
                            tindex1.InnerText = "369";
                            titem1.AppendChild(tindex1);

                            ttype1 = document.CreateElement("type");
                            ttype1.InnerText = @"STRING";
                            titem1.AppendChild(ttype1);

                            tdata1 = document.CreateElement("data");
                            tl1 = document.CreateAttribute("length");

                            // The display address in 369 exists only on AndroidPostalAddress. iOS
                            // addresses write an empty string there.
                            var displayAddress=string.Empty;
                            if(s is AndroidPostalAddress){
                                displayAddress=(s as AndroidPostalAddress).DisplayAddress;
                            }

                            tl1.Value = GetUTF8StringLength(displayAddress);
                            tdata1.Attributes.Append(tl1);
                            tdata1.InnerText = displayAddress;
                            titem1.AppendChild(tdata1);

                            entryItems.AppendChild(titem1);

                            titem1 = document.CreateElement("item");
                            tindex1 = document.CreateElement("index");
                            tindex1.InnerText = "370";
                            titem1.AppendChild(tindex1);

                            ttype1 = document.CreateElement("type");
                            ttype1.InnerText = @"STRING";
                            titem1.AppendChild(ttype1);

                            tdata1 = document.CreateElement("data");
                            tl1 = document.CreateAttribute("length");

                            // Fields 370 and 371 carry the country code and the country name, read
                            // from the same-named properties on either platform type.
                            var countryCode=string.Empty;
                            if(s is AndroidPostalAddress){
                                countryCode=(s as AndroidPostalAddress).CountryCode;
                            }else{
                                countryCode=(s as IOSPostalAddress).CountryCode;
                            }

                            tl1.Value = GetUTF8StringLength(countryCode);
                            tdata1.Attributes.Append(tl1);
                            tdata1.InnerText = countryCode;
                            titem1.AppendChild(tdata1);

                            entryItems.AppendChild(titem1);

                            titem1 = document.CreateElement("item");
                            tindex1 = document.CreateElement("index");
                            tindex1.InnerText = "371";
                            titem1.AppendChild(tindex1);

                            ttype1 = document.CreateElement("type");
                            ttype1.InnerText = @"STRING";
                            titem1.AppendChild(ttype1);

                            tdata1 = document.CreateElement("data");
                            tl1 = document.CreateAttribute("length");

                            var country=string.Empty;
                            if(s is AndroidPostalAddress){
                                country=(s as AndroidPostalAddress).Country;
                            }else{
                                country=(s as IOSPostalAddress).Country;
                            }

                            tl1.Value = GetUTF8StringLength(country);
                            tdata1.Attributes.Append(tl1);
                            tdata1.InnerText = country;
                            titem1.AppendChild(tdata1);

                            entryItems.AppendChild(titem1);

                            titem1 = document.CreateElement("item");
                            tindex1 = document.CreateElement("index");
                            tindex1.InnerText = "360";
                            titem1.AppendChild(tindex1);

                            ttype1 = document.CreateElement("type");
                            ttype1.InnerText = @"STRING";
                            titem1.AppendChild(ttype1);

                            tdata1 = document.CreateElement("data");
                            tl1 = document.CreateAttribute("length");

                            var key=string.Empty;
                            if(s is AndroidPostalAddress){
                                key=(s as AndroidPostalAddress).Key;
                            }else{
                                key=(s as IOSPostalAddress).Key;
                            }

                            tl1.Value = GetUTF8StringLength(key);
                            tdata1.Attributes.Append(tl1);
                            tdata1.InnerText = key;
                            titem1.AppendChild(tdata1);

                            entryItems.AppendChild(titem1);

                            }
                        }

                        titem1 = document.CreateElement("item");
                        contactFields.AppendChild(titem1);

                        tindex1 = document.CreateElement("index");
                        tindex1.InnerText = "381";
                        titem1.AppendChild(tindex1);

                        ttype1 = document.CreateElement("type");
                        ttype1.InnerText = @"LIST";
                        titem1.AppendChild(ttype1);

                        // List 381 holds one 382 STRUCT per instant-messaging account. Its fields
                        // are 383 to 387, with key 380 last.
                        XmlElement imItems=document.CreateElement("items");
                        titem1.AppendChild(imItems);

                        if((p.IMs!=null) && (p.IMs.Count>0)){
                            foreach(var s in p.IMs){
                                var entry=document.CreateElement("item");
                                imItems.AppendChild(entry);

                                var entryIndex=document.CreateElement("index");
                                entryIndex.InnerText="382";
                                entry.AppendChild(entryIndex);

                                var entryType=document.CreateElement("type");
                                entryType.InnerText="STRUCT";
                                entry.AppendChild(entryType);

                                var entryItems=document.CreateElement("items");
                                entry.AppendChild(entryItems);

                                titem1 = document.CreateElement("item");
                                tindex1 = document.CreateElement("index");
                                tindex1.InnerText = "383";
                                titem1.AppendChild(tindex1);

                                ttype1 = document.CreateElement("type");
                                ttype1.InnerText = @"INT";
                                titem1.AppendChild(ttype1);

                                tdata1 = document.CreateElement("data");
                                tl1 = document.CreateAttribute("length");

                                // Field 383 is an INT fixed at 1 for every IM entry, whatever the
                                // service or platform.
                                tl1.Value = "4";
                                tdata1.Attributes.Append(tl1);
                                tdata1.InnerText = "1";
                                titem1.AppendChild(tdata1);

                                entryItems.AppendChild(titem1);

                                titem1 = document.CreateElement("item");
                                tindex1 = document.CreateElement("index");
                                tindex1.InnerText = "384";
                                titem1.AppendChild(tindex1);

                                ttype1 = document.CreateElement("type");
                                ttype1.InnerText = @"INT";
                                titem1.AppendChild(ttype1);

                                tdata1 = document.CreateElement("data");
                                tl1 = document.CreateAttribute("length");

                                // Both platforms share one code table for the service: custom 0,
                                // AIM 1, Windows Live 2, Yahoo 3, Skype 4, QQ 5, Google Talk 6,
                                // ICQ 7, Jabber 8, Fetion 9, MSN 10. iOS services without such a
                                // code (Facebook, Gadu-Gadu) are written as custom.
                                var typeCode=-1;
                                // Any IM entry that is not an AndroidIM is read through the IOSIM
                                // cast and its IMServiceKind. The code stays -1 only when no case
                                // of the matching switch applies.
                                if(s is AndroidIM){
                                    switch((s as AndroidIM).Type){
                                        case AndroidIMType.Custom:typeCode=0;break;
                                        case AndroidIMType.AIM:typeCode=1;break;
                                        case AndroidIMType.WindowsLive:typeCode=2;break;
                                        case AndroidIMType.Yahoo:typeCode=3;break;
                                        case AndroidIMType.Skype:typeCode=4;break;
                                        case AndroidIMType.QQ:typeCode=5;break;
                                        case AndroidIMType.GooleTalk:typeCode=6;break;
                                        case AndroidIMType.ICQ:typeCode=7;break;
                                        case AndroidIMType.Jabber:typeCode=8;break;
                                        case AndroidIMType.Fetion:typeCode=9;break;
                                        case AndroidIMType.MSN:typeCode=10;break;
                                    }
                                }else{
                                    switch((s as IOSIM).IMServiceKind){
                                        case IOSIMServiceKind.AIM:typeCode=1;break;
                                        case IOSIMServiceKind.GoogleTalk:typeCode=6;break;
                                        case IOSIMServiceKind.Yahoo:typeCode=3;break;
                                        case IOSIMServiceKind.MSN:typeCode=10;break;
                                        case IOSIMServiceKind.ICQ:typeCode=7;break;
                                        case IOSIMServiceKind.Jabber:typeCode=8;break;
                                        case IOSIMServiceKind.Skype:typeCode=4;break;
                                        case IOSIMServiceKind.QQ:typeCode=5;break;
                                        case IOSIMServiceKind.Facebook:typeCode=0;break;
                                        case IOSIMServiceKind.GaduGadu:typeCode=0;break;
                                        case IOSIMServiceKind.Custom:typeCode=0;break;
                                    }
                                }

                                tl1.Value = "4";
                                tdata1.Attributes.Append(tl1);
                                tdata1.InnerText = typeCode.ToString();
                                titem1.AppendChild(tdata1);

                                entryItems.AppendChild(titem1);

                                titem1 = document.CreateElement("item");
                                tindex1 = document.CreateElement("index");
                                tindex1.InnerText = "385";
                                titem1.AppendChild(tindex1);

                                ttype1 = document.CreateElement("type");
                                ttype1.InnerText = @"STRING";
                                titem1.AppendChild(ttype1);

                                tdata1 = document.CreateElement("data");
                                tl1 = document.CreateAttribute("length");

                                // Field 385 is always an empty STRING with length 0. No IM
                                // property feeds it.
                                tl1.Value = "0";
                                tdata1.Attributes.Append(tl1);
                                tdata1.InnerText = string.Empty;
                                titem1.AppendChild(tdata1);

                                entryItems.AppendChild(titem1);

                                titem1 = document.CreateElement("item");
                                tindex1 = document.CreateElement("index");
                                tindex1.InnerText = "386";
                                titem1.AppendChild(tindex1);

                                ttype1 = document.CreateElement("type");
                                ttype1.InnerText = @"STRING";
                                titem1.AppendChild(ttype1);

                                tdata1 = document.CreateElement("data");
                                tl1 = document.CreateAttribute("length");

                                // Field 386 takes the account value, 387 the label and 380 the
                                // key. Each is read through the platform cast chosen by the same
                                // AndroidIM test.
                                var value=string.Empty;
                                if(s is AndroidIM){
                                    value=(s as AndroidIM).Value;
                                }else{
                                    value=(s as IOSIM).Value;
                                }

                                tl1.Value = GetUTF8StringLength(value);
                                tdata1.Attributes.Append(tl1);
                                tdata1.InnerText = value;
                                titem1.AppendChild(tdata1);

                                entryItems.AppendChild(titem1);

                                titem1 = document.CreateElement("item");
                                tindex1 = document.CreateElement("index");
                                tindex1.InnerText = "387";
                                titem1.AppendChild(tindex1);

                                ttype1 = document.CreateElement("type");
                                ttype1.InnerText = @"STRING";
                                titem1.AppendChild(ttype1);

                                tdata1 = document.CreateElement("data");
                                tl1 = document.CreateAttribute("length");

                                var label=string.Empty;
                                if(s is AndroidIM){
                                    label=(s as AndroidIM).Label;
                                }else{
                                    label=(s as IOSIM).Label;
                                }

                                tl1.Value = GetUTF8StringLength(label);
                                tdata1.Attributes.Append(tl1);
                                tdata1.InnerText = label;
                                titem1.AppendChild(tdata1);

                                entryItems.AppendChild(titem1);

                                titem1 = document.CreateElement("item");
                                tindex1 = document.CreateElement("index");
                                tindex1.InnerText = "380";
                                titem1.AppendChild(tindex1);

                                ttype1 = document.CreateElement("type");
                                ttype1.InnerText = @"STRING";
                                titem1.AppendChild(ttype1);

                                tdata1 = document.CreateElement("data");
                                tl1 = document.CreateAttribute("length");

                                var key=string.Empty;
                                if(s is AndroidIM){
                                    key=(s as AndroidIM).Key;
                                }else{
                                    key=(s as IOSIM).Key;
                                }

                                tl1.Value = GetUTF8StringLength(key);
                                tdata1.Attributes.Append(tl1);
                                tdata1.InnerText = key;
                                titem1.AppendChild(tdata1);

                                entryItems.AppendChild(titem1);
                            }
                        }

                        titem1 = document.CreateElement("item");
                        contactFields.AppendChild(titem1);

                        tindex1 = document.CreateElement("index");
                        tindex1.InnerText = "391";
                        titem1.AppendChild(tindex1);

                        ttype1 = document.CreateElement("type");
                        ttype1.InnerText = @"LIST";
                        titem1.AppendChild(ttype1);

                        // List 391 is appended with an empty items element for every contact. The
                        // loop below adds nothing to it.
                        XmlElement organizationItems=document.CreateElement("items");
                        titem1.AppendChild(organizationItems);

                        if((p.Organizations!=null) && (p.Organizations.Count>0)){
                            foreach(var s in p.Organizations){

                            }
                        }

                        titem1 = document.CreateElement("item");
                        contactFields.AppendChild(titem1);

                        tindex1 = document.CreateElement("index");
                        tindex1.InnerText = "401";
                        titem1.AppendChild(tindex1);

                        ttype1 = document.CreateElement("type");
                        ttype1.InnerText = @"LIST";
                        titem1.AppendChild(ttype1);

                        // List 401 holds one 402 STRUCT per website, with 403 type, 404 URL text
                        // and 400 key.
                        XmlElement websiteItems=document.CreateElement("items");
                        titem1.AppendChild(websiteItems);

                        if((p.Websites!=null) && (p.Websites.Count>0)){
                            foreach(var s in p.Websites){
                                var entry=document.CreateElement("item");
                                websiteItems.AppendChild(entry);

                                var entryIndex=document.CreateElement("index");
                                entryIndex.InnerText="402";
                                entry.AppendChild(entryIndex);

                                var entryType=document.CreateElement("type");
                                entryType.InnerText="STRUCT";
                                entry.AppendChild(entryType);

                                var entryItems=document.CreateElement("items");
                                entry.AppendChild(entryItems);

                                titem1 = document.CreateElement("item");
                                tindex1 = document.CreateElement("index");
                                tindex1.InnerText = "403";
                                titem1.AppendChild(tindex1);

                                ttype1 = document.CreateElement("type");
                                ttype1.InnerText = @"INT";
                                titem1.AppendChild(ttype1);

                                tdata1 = document.CreateElement("data");
                                tl1 = document.CreateAttribute("length");

                                // Only IOSWebsite entries get a type: home page 4, work 3, home 2,
                                // other 1 and custom 0. Here home is 2 and other is 1, unlike the
                                // email and address tables where home is 1 and other is 3. Any
                                // other website object keeps -1.
                                var typeCode=-1;
                                if(s is IOSWebsite){
                                    switch((s as IOSWebsite).WebKind){
                                        case IOSWebKind.HomePage:typeCode=4;break;
                                        case IOSWebKind.Work:typeCode=3;break;
                                        case IOSWebKind.Home:typeCode=2;break;
                                        case IOSWebKind.Other:typeCode=1;break;
                                        case IOSWebKind.Custom:typeCode=0;break;
                                    }
                                }

                                tl1.Value = "4";
                                tdata1.Attributes.Append(tl1);
                                tdata1.InnerText = typeCode.ToString();
                                titem1.AppendChild(tdata1);

                                entryItems.AppendChild(titem1);

                                titem1 = document.CreateElement("item");
                                tindex1 = document.CreateElement("index");
                                tindex1.InnerText = "404";
                                titem1.AppendChild(tindex1);

                                ttype1 = document.CreateElement("type");
                                ttype1.InnerText = @"STRING";
                                titem1.AppendChild(ttype1);

                                tdata1 = document.CreateElement("data");
                                tl1 = document.CreateAttribute("length");

                                var value=string.Empty;
                                // A null or empty Value writes an empty string to 404.
                                if(!string.IsNullOrEmpty(s.Value)){
                                    value=s.Value;
                                }

                                tl1.Value = GetUTF8StringLength(value);
                                tdata1.Attributes.Append(tl1);
                                tdata1.InnerText = value;
                                titem1.AppendChild(tdata1);

                                entryItems.AppendChild(titem1);

                                titem1 = document.CreateElement("item");
                                tindex1 = document.CreateElement("index");
                                tindex1.InnerText = "400";
                                titem1.AppendChild(tindex1);

                                ttype1 = document.CreateElement("type");
                                ttype1.InnerText = @"STRING";
                                titem1.AppendChild(ttype1);

                                tdata1 = document.CreateElement("data");
                                tl1 = document.CreateAttribute("length");

                                // The variable named label holds the IOSWebsite Key, which fills
                                // 400. Other website types write an empty string.
                                var label=string.Empty;
                                if(s is IOSWebsite){
                                    label=(s as IOSWebsite).Key;
                                }

                                tl1.Value = GetUTF8StringLength(label);
                                tdata1.Attributes.Append(tl1);
                                tdata1.InnerText = label;
                                titem1.AppendChild(tdata1);

                                entryItems.AppendChild(titem1);
                            }
                        }

                        titem1 = document.CreateElement("item");
                        contactFields.AppendChild(titem1);

                        tindex1 = document.CreateElement("index");
                        tindex1.InnerText = "411";
                        titem1.AppendChild(tindex1);

                        ttype1 = document.CreateElement("type");
                        ttype1.InnerText = @"LIST";
                        titem1.AppendChild(ttype1);

                        // List 411 holds one 412 STRUCT per date event, with 413 type, 414 value
                        // and 410 key.
                        XmlElement dateItems=document.CreateElement("items");
                        titem1.AppendChild(dateItems);

                        if((p.DateEvents!=null) && (p.DateEvents.Count>0)){
                            foreach(var s in p.DateEvents){
                                var entry=document.CreateElement("item");
                                dateItems.AppendChild(entry);

                                var entryIndex=document.CreateElement("index");
                                entryIndex.InnerText="412";
                                entry.AppendChild(entryIndex);

                                var entryType=document.CreateElement("type");
                                entryType.InnerText="STRUCT";
                                entry.AppendChild(entryType);

                                var entryItems=document.CreateElement("items");
                                entry.AppendChild(entryItems);

                                titem1 = document.CreateElement("item");
                                tindex1 = document.CreateElement("index");
                                tindex1.InnerText = "413";
                                titem1.AppendChild(tindex1);

                                ttype1 = document.CreateElement("type");
                                ttype1.InnerText = @"INT";
                                titem1.AppendChild(ttype1);

                                tdata1 = document.CreateElement("data");
                                tl1 = document.CreateAttribute("length");

                                // Only IOSDateEvent is typed: anniversary 4, other 1 and custom 0.
                                // Any kind not listed, and any event of another class, stays -1.
                                var typeCode=-1;
                                if(s is IOSDateEvent){
                                    switch((s as IOSDateEvent).Kind){
                                        case IOSDateKind.Anniversary:typeCode=4;break;
                                        case IOSDateKind.Other:typeCode=1;break;
                                        case IOSDateKind.Custom:typeCode=0;break;
                                    }
                                }

                                tl1.Value = "4";
                                tdata1.Attributes.Append(tl1);
                                tdata1.InnerText = typeCode.ToString();
                                titem1.AppendChild(tdata1);

                                entryItems.AppendChild(titem1);

                                titem1 = document.CreateElement("item");
                                tindex1 = document.CreateElement("index");
                                tindex1.InnerText = "414";
                                titem1.AppendChild(tindex1);

                                ttype1 = document.CreateElement("type");
                                ttype1.InnerText = @"STRING";
                                titem1.AppendChild(ttype1);

                                tdata1 = document.CreateElement("data");
                                tl1 = document.CreateAttribute("length");

                                // Field 414 holds whatever Value.ToString() returns, so its text
                                // format follows the type of Value. ToString() runs twice, once
                                // for the length and once for the text, and the two results must
                                // agree for the length to match.
                                tl1.Value = GetUTF8StringLength(s.Value.ToString());
                                tdata1.Attributes.Append(tl1);
                                tdata1.InnerText = s.Value.ToString();
                                titem1.AppendChild(tdata1);

                                entryItems.AppendChild(titem1);

                                titem1 = document.CreateElement("item");
                                tindex1 = document.CreateElement("index");
                                tindex1.InnerText = "410";
                                titem1.AppendChild(tindex1);

                                ttype1 = document.CreateElement("type");
                                ttype1.InnerText = @"STRING";
                                titem1.AppendChild(ttype1);

                                tdata1 = document.CreateElement("data");
                                tl1 = document.CreateAttribute("length");

                                // Only IOSDateEvent supplies a key for 410. Any other event type
                                // writes an empty string.
                                var key=string.Empty;
                                if(s is IOSDateEvent){
                                    key=(s as IOSDateEvent).Key;
                                }

                                tl1.Value = GetUTF8StringLength(key);
                                tdata1.Attributes.Append(tl1);
                                tdata1.InnerText = key;
                                titem1.AppendChild(tdata1);

                                entryItems.AppendChild(titem1);
                            }
                        }
                    }

                    // Only now is contactItems put under 301, and 301 under the 102 items after
                    // 103 to 106 and 201. That order decides where the contacts sit in the output.
                    titem.AppendChild(contactItems);
                    addressBookItems.AppendChild(titem);

                    // Item 102 joins the outer items element last, completing the tree that
                    // InnerXml will serialize.
                    items.AppendChild(item);
                    // contact.dat goes into destDirectoryPath, the same folder that holds Faces,
                    // so the file names in field 309 resolve against its sibling folder.
                    string filepath = Path.Combine(destDirectoryPath, "contact.dat");
                    // The old file is deleted first because AppendAllText adds to an existing
                    // file. Without the delete, a second run would put a second XML document after
                    // the first one in the same file.
                    if (File.Exists(filepath))
                    {
                        File.Delete(filepath);
                    }
                    // UTF8Encoding(false) writes no byte-order mark, so the file begins directly
                    // with the XML declaration, which itself names UTF-8.
                    UTF8Encoding code = new UTF8Encoding(false);
                    // InnerXml returns the whole document, declaration included, as one string
                    // without indentation. AppendAllText creates the file and writes that string
                    // in one call.
                    File.AppendAllText(filepath, document.InnerXml, code);
                }
            }       
        }
    }
}
