namespace BackupInfoParse
{
    using System.IO;

    /// <summary>
    /// A media or ringtone file to copy: the source, where its copy goes, and for ringtones the
    /// type (1 ringtone, 2 notification) and the folder it came from.
    /// </summary>
    public class FileInfoModel
    {
        public FileInfo FileInfo { get; set; }

        public string CopyPath { get; set; }

        public int PropType { get; set; }

        public string FolderName { get; set; }
    }
}
