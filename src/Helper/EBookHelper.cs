/*
 * Reads an iBooks plist XML file and turns each dictionary in its Books array into an
 * iBooksBookInfo. Only the first dict element in document order is examined: its first key must be
 * the literal Books, and its first array child holds one dict per book. Each book dict's children
 * are paired into a key-to-string map, then the recognised keys are copied onto a new object, with
 * dates and booleans converted; unrecognised keys are ignored. A null or empty path, a missing
 * file, or a first dict that does not start with a Books key yields an empty list.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;

namespace BackupInfoParse.Helper
{
    public static class EBookHelper
    {
        /// <summary>
        /// 从 iBooks 每个 pilst 文件中解析 iBooks 书籍信息
        /// </summary>
        /// <param name="iBooksplistPath">iBooks plist 文件路径</param>
        /// <returns>返回iBooks书籍信息列表</returns>
        public static List<iBooksBookInfo> ParseiBooks(string iBooksplistPath)
        {
            // Returned on every non-throwing path, so callers get an empty list, never null, when
            // nothing is parsed.
            List<iBooksBookInfo> result = new List<iBooksBookInfo>();
            // A missing file counts as no input rather than an error; File.Exists also returns
            // false for a directory or a path the caller cannot access.
            if (!string.IsNullOrEmpty(iBooksplistPath) && File.Exists(iBooksplistPath))
            {
                XmlDocument xDoc = new XmlDocument();
                // With no resolver, any external DTD or entity the file references is not fetched
                // while loading.
                xDoc.XmlResolver = null;
                // Load throws XmlException on malformed XML, and nothing here catches it, so parse
                // errors reach the caller.
                xDoc.Load(iBooksplistPath);
                // GetElementsByTagName searches the whole tree in document order, so index 0 is
                // the first dict opened in the file, the outermost one, not a book entry.
                XmlNodeList booksdictNodeList = xDoc.GetElementsByTagName("dict");
                if (booksdictNodeList != null && booksdictNodeList.Count > 0)
                {
                    // The element indexer returns the first child element named key, or null, and
                    // that text must equal Books exactly before any book is read.
                    XmlNode firstKeyNode = booksdictNodeList[0]["key"];
                    if (firstKeyNode != null && !string.IsNullOrEmpty(firstKeyNode.InnerText)
                        && firstKeyNode.InnerText == "Books")
                    {
                        // A plist value follows its key, so with Books as the first key the first
                        // array child is the Books value whenever that value is an array.
                        XmlNode firstArrayNodes = booksdictNodeList[0]["array"];
                        if (firstArrayNodes != null && firstArrayNodes.ChildNodes != null && firstArrayNodes.ChildNodes.Count > 0)
                        {
                            // Each child is expected to be a dict for one book whose children
                            // alternate key and value elements.
                            foreach (XmlNode node in firstArrayNodes.ChildNodes)
                            {
                                // A fresh map per book keeps values from one book out of the next.
                                Dictionary<string, string> keyValueDictionary = new Dictionary<string, string>();
                                for (int i = 0; i < node.ChildNodes.Count; i++)
                                {
                                    string key = node.ChildNodes[i].InnerText;
                                    // Children are read as key/value pairs, so i is advanced twice
                                    // per loop; an odd child count throws
                                    // ArgumentOutOfRangeException on the last key, and a repeated
                                    // key throws from Add.
                                    // A plist boolean is an empty <true/> or <false/>
                                    // element: its name is the value.
                                    XmlNode valueNode = node.ChildNodes[++i];
                                    string value = valueNode.Name == "true" || valueNode.Name == "false" ? valueNode.Name : valueNode.InnerText;
                                    keyValueDictionary.Add(key, value);
                                }
                                // A book dict with no child nodes produces no entry at all.
                                if (keyValueDictionary.Count > 0)
                                {
                                    iBooksBookInfo iBooksbookInfo = new iBooksBookInfo();
                                    // Without a Path key, Type stays empty and BookType keeps its
                                    // EPUB default.
                                    if (keyValueDictionary.ContainsKey("Path"))
                                    {
                                        iBooksbookInfo.Path = keyValueDictionary["Path"];
                                        // Path.GetExtension keeps the dot, so a Path of
                                        // Books/x.PDF gives Type .PDF; the case-insensitive
                                        // compare then picks PDF, while .epub, an empty extension
                                        // or any other value falls to EPUB.
                                        iBooksbookInfo.Type = Path.GetExtension(iBooksbookInfo.Path);
                                        if (string.Compare(iBooksbookInfo.Type, ".pdf", true) == 0)
                                        {
                                            iBooksbookInfo.BookType = iBooksBookType.PDF;
                                        }
                                        else
                                        {
                                            iBooksbookInfo.BookType = iBooksBookType.EPUB;
                                        }
                                    }

                                    // Goes through the base-class setter, which stores the value
                                    // only when it compares unequal to the current name.
                                    if (keyValueDictionary.ContainsKey("Name"))
                                    {
                                        iBooksbookInfo.Name = keyValueDictionary["Name"];
                                    }
                                    
                                    if (keyValueDictionary.ContainsKey("Sort Name"))
                                    {
                                        iBooksbookInfo.SortName = keyValueDictionary["Sort Name"];
                                    }

                                    if (keyValueDictionary.ContainsKey("Artist"))
                                    {
                                        iBooksbookInfo.Artist = keyValueDictionary["Artist"];
                                    }

                                    if (keyValueDictionary.ContainsKey("Sort Artist"))
                                    {
                                        iBooksbookInfo.SortArtist = keyValueDictionary["Sort Artist"];
                                    }

                                    if (keyValueDictionary.ContainsKey("Genre"))
                                    {
                                        iBooksbookInfo.Genre = keyValueDictionary["Genre"];
                                    }

                                    if (keyValueDictionary.ContainsKey("Persistent ID"))
                                    {
                                        iBooksbookInfo.PersistentID = keyValueDictionary["Persistent ID"];
                                    }

                                    if (keyValueDictionary.ContainsKey("Item ID"))
                                    {
                                        iBooksbookInfo.ItemID = keyValueDictionary["Item ID"];
                                    }

                                    if (keyValueDictionary.ContainsKey("Release Date"))
                                    {
                                        DateTime tempDate = DateTime.MinValue;
                                        // A date TryParse rejects is skipped silently, leaving
                                        // ReleaseDate at its construction-time default; a value
                                        // ending in Z is converted to local time by TryParse.
                                        if (DateTime.TryParse(keyValueDictionary["Release Date"], out tempDate))
                                        {
                                            iBooksbookInfo.ReleaseDate = tempDate;
                                        }
                                    }

                                    if (keyValueDictionary.ContainsKey("Album"))
                                    {
                                        iBooksbookInfo.Album = keyValueDictionary["Album"];
                                    }

                                    if (keyValueDictionary.ContainsKey("Package Hash"))
                                    {
                                        iBooksbookInfo.PackageHash = keyValueDictionary["Package Hash"];
                                    }

                                    if (keyValueDictionary.ContainsKey("Has Artwork"))
                                    {
                                        bool tempBoolVal = false;
                                        // Reads the true or false text produced by the boolean
                                        // handling above; anything bool.TryParse rejects leaves
                                        // HasArtwork false.
                                        if (bool.TryParse(keyValueDictionary["Has Artwork"], out tempBoolVal))
                                        {
                                            iBooksbookInfo.HasArtwork = tempBoolVal;
                                        }
                                    }

                                    if (keyValueDictionary.ContainsKey("Publisher Unique ID"))
                                    {
                                        iBooksbookInfo.PublisherUniqueID = keyValueDictionary["Publisher Unique ID"];
                                    }

                                    if (keyValueDictionary.ContainsKey("Unique ID"))
                                    {
                                        iBooksbookInfo.UniqueID = keyValueDictionary["Unique ID"];
                                    }

                                    if (keyValueDictionary.ContainsKey("Cover Path"))
                                    {
                                        iBooksbookInfo.CoverPath = keyValueDictionary["Cover Path"];
                                    }

                                    if (keyValueDictionary.ContainsKey("Cover Hash"))
                                    {
                                        iBooksbookInfo.CoverHash = keyValueDictionary["Cover Hash"];
                                    }

                                    if (keyValueDictionary.ContainsKey("isSample"))
                                    {
                                        // Unlike Has Artwork, this uses Convert.ToBoolean, so text
                                        // other than true or false (any case) throws
                                        // FormatException out of the method instead of being
                                        // skipped.
                                        iBooksbookInfo.IsSample = Convert.ToBoolean(keyValueDictionary["isSample"]);
                                    }
                                    // Added even when no recognised key was present, so a dict
                                    // holding only unknown keys yields an object with every
                                    // default.
                                    result.Add(iBooksbookInfo);
                                }
                            }
                        }
                    }
                }
            }

            return result;
        }
    }
}
