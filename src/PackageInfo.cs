using System;

namespace BackupInfoParse
{
    /// <summary>
    /// An app of a backup: its package name, version and the path of its package file.
    /// </summary>
    class PackageInfo
    {
        string name = string.Empty;
        string path = string.Empty;
        string version = string.Empty;

        public PackageInfo(){ }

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
        public String Version
        {
            get { return version; }
            set { version = value; }
        }
    }
}
