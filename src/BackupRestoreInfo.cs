namespace BackupInfoParse
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using Newtonsoft.Json.Linq;

    /// <summary>
    /// The index of a backup: the device, when it was backed up and the modules it holds. A
    /// backup.info file is this object written with BinaryFormatter.
    /// </summary>
    [Serializable]
    public class BackupRestoreInfo : ISerializable
    {
        /// <summary>
        /// Key and IV of encrypted vCard files. The backup format's own key is not part of these
        /// sources; these are placeholders.
        /// </summary>
        public static byte[] pKey = new byte[] { 1, 2, 3, 4, 5, 6, 7, 8 };
        public static byte[] iKey = new byte[] { 8, 7, 6, 5, 4, 3, 2, 1 };

        private List<BackupRestoreItem> _BackupAndRestores = new List<BackupRestoreItem>();

        public BackupRestoreInfo()
        {
        }

        /// <summary>
        /// The index of a package.json backup, which always comes from an Android phone; the
        /// package's "phone" names the device.
        /// </summary>
        public BackupRestoreInfo(JObject package, DateTime time)
        {
            this.PhoneCategory = LibPhoneCategory.Android;
            this.DeviceDisplayName = package["phone"].ToString();
            this.BackupAndRestoreDate = time;
        }

        protected BackupRestoreInfo(SerializationInfo info, StreamingContext context)
        {
            this.PhoneCategory = (LibPhoneCategory)info.GetValue("PhoneCategory", typeof(LibPhoneCategory));
            this.Version = info.GetString("Version");
            this.DeviceDisplayName = info.GetString("DeviceDisplayName");
            this.BackupAndRestoreDate = info.GetDateTime("BackupAndRestoreDate");
            this.BackupAndRestores = (List<BackupRestoreItem>)info.GetValue("BackupAndRestores", typeof(List<BackupRestoreItem>));
        }

        /// <summary>
        /// Each name written here must match the name read in the deserialization constructor.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("PhoneCategory", this.PhoneCategory);
            info.AddValue("Version", this.Version);
            info.AddValue("DeviceDisplayName", this.DeviceDisplayName);
            info.AddValue("BackupAndRestoreDate", this.BackupAndRestoreDate);
            info.AddValue("BackupAndRestores", this.BackupAndRestores);
        }

        public LibPhoneCategory PhoneCategory { get; set; }

        public string Version { get; set; } = string.Empty;

        public string DeviceDisplayName { get; set; } = string.Empty;

        public DateTime BackupAndRestoreDate { get; set; }

        public List<BackupRestoreItem> BackupAndRestores
        {
            get
            {
                return this._BackupAndRestores;
            }
            set
            {
                this._BackupAndRestores = value;
            }
        }
    }
}
