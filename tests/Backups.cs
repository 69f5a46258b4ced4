using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Linq;
using BackupInfoParse;
using BackupInfoParse.Helper;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BackupInfoParse.Tests
{
    /// <summary>
    /// Makes backups in temporary folders and reads what a conversion wrote. Paths are given to
    /// the program with backslashes, as the host program gives them; MONO_IOMAP=all maps them.
    /// </summary>
    public static class Backups
    {
        public static string NewFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "bip-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        public static void Write(string folder, string relativePath, string text)
        {
            string path = Path.Combine(folder, relativePath);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
        }

        public static void Serialize(string folder, string relativePath, object graph)
        {
            string path = Path.Combine(folder, relativePath);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (Stream stream = File.Create(path))
            {
                new BinaryFormatter().Serialize(stream, graph);
            }
        }

        /// <summary>
        /// Writes backup.info as the host program does, with its own copies of the index types,
        /// for a backup of 2015-03-07 09:05:02 from device "Dev".
        /// </summary>
        public static void WriteBackupInfo(string folder, LibPhoneCategory category, params BackupRestoreModule[] modules)
        {
            HostWritten.BackupRestoreInfo info = new HostWritten.BackupRestoreInfo
            {
                PhoneCategory = category,
                Version = "5.1",
                DeviceDisplayName = "Dev",
                BackupAndRestoreDate = new DateTime(2015, 3, 7, 9, 5, 2),
                BackupAndRestores = modules.Select(m => new HostWritten.BackupRestoreItem { Module = m, CountNum = 3 }).ToList(),
            };
            Serialize(folder, "backup.info", info);
        }

        /// <summary>
        /// Converts folder\backup.info into destination and returns the _tmp folder it wrote.
        /// </summary>
        public static string ConvertBackupInfo(string folder, string destination)
        {
            Assert.True(BackupInfoConverter.Convert(folder + "\\backup.info", destination + "\\"));
            return Path.Combine(destination, "20150307090502(Dev)_tmp");
        }

        public static DataTable Table(string name, params string[] columns)
        {
            DataTable table = new DataTable(name);
            foreach (string column in columns)
            {
                table.Columns.Add(column, typeof(object));
            }
            return table;
        }

        /// <summary>
        /// The data of every item with the given index in a .dat file, in document order.
        /// </summary>
        public static List<string> Values(string datPath, string index)
        {
            return XDocument.Load(datPath).Descendants("item")
                .Where(item => (string)item.Element("index") == index && item.Element("data") != null)
                .Select(item => (string)item.Element("data")).ToList();
        }

        /// <summary>
        /// The count that backup.dat gives for a category code.
        /// </summary>
        public static int Count(string tmpFolder, string category)
        {
            XElement entry = XDocument.Load(Path.Combine(tmpFolder, "backup.dat")).Descendants("item")
                .Single(item => (string)item.Element("index") == "9"
                    && item.Descendants("item").Any(field => (string)field.Element("index") == "10" && (string)field.Element("data") == category));
            return int.Parse((string)entry.Descendants("item").Single(field => (string)field.Element("index") == "15").Element("data"));
        }

        /// <summary>
        /// The file a path of a .dat names, relative to the _tmp folder.
        /// </summary>
        public static string Listed(string tmpFolder, string relativePath)
        {
            return Path.Combine(tmpFolder, relativePath.Replace('\\', '/'));
        }
    }
}

namespace HostWritten
{
    // The index types as the host program writes them, in its own assembly: only their names
    // match BackupInfoParse's.

    [Serializable]
    public class BackupRestoreInfo : ISerializable
    {
        public BackupInfoParse.LibPhoneCategory PhoneCategory;
        public string Version;
        public string DeviceDisplayName;
        public DateTime BackupAndRestoreDate;
        public List<BackupRestoreItem> BackupAndRestores;

        public BackupRestoreInfo()
        {
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("PhoneCategory", this.PhoneCategory);
            info.AddValue("Version", this.Version);
            info.AddValue("DeviceDisplayName", this.DeviceDisplayName);
            info.AddValue("BackupAndRestoreDate", this.BackupAndRestoreDate);
            info.AddValue("BackupAndRestores", this.BackupAndRestores);
        }
    }

    [Serializable]
    public class BackupRestoreItem : ISerializable
    {
        public BackupInfoParse.BackupRestoreModule Module;
        public int CountNum;

        public BackupRestoreItem()
        {
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("Name", this.Module.ToString());
            info.AddValue("Path", this.Module.ToString().ToLower());
            info.AddValue("IsCheck", true);
            info.AddValue("CountNum", this.CountNum);
            info.AddValue("Result", BackupInfoParse.BackupRestoreResult.Success);
            info.AddValue("BackupRestoreModule", this.Module);
        }
    }

    [Serializable]
    public class IOSNote : ISerializable
    {
        public string Title;
        public string Content;
        public DateTime CreateTime;
        public DateTime ModifyTime;

        public IOSNote()
        {
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("Label", "Notes");
            info.AddValue("Title", this.Title);
            info.AddValue("Content", this.Content);
            info.AddValue("CreateTime", this.CreateTime);
            info.AddValue("ModifyTime", this.ModifyTime);
            info.AddValue("Type", BackupInfoParse.Helper.ContentType.Plain);
        }
    }
}
