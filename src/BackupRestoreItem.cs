/*
 * Represents one backup or restore entry, with its name, path, checked state, item count, result
 * and module. Custom serialization stores these values by key. The serialization constructor reads
 * back the same keys that GetObjectData writes. It tolerates a missing count or result, so data
 * lacking those keys still loads.
 */
namespace BackupInfoParse
{
    using System;
    using System.Runtime.Serialization;

    [Serializable]
    public class BackupRestoreItem : ISerializable
    {
        private string _Name = string.Empty;
        private string _Path = string.Empty;
        private string backupVersion = string.Empty;
        private BackupRestoreInfo _Owner;
        private bool _IsCheck;
        private string mDisplayName = string.Empty;
        /// <summary>
        /// Starts at -1, the same value the serialization constructor falls back to when no
        /// CountNum entry exists.
        /// </summary>
        private int _Count = -1;
        private BackupRestoreResult _backupRestoreResult;
        private bool mIsOldVer;
        private LibPhoneCategory mPhoneCategory;

        protected BackupRestoreItem(SerializationInfo info, StreamingContext context)
        {
            this.Name = info.GetString("Name");
            this.Path = info.GetString("Path");
            this.IsCheck = info.GetBoolean("IsCheck");
            try
            {
                // GetInt32 throws when the key is absent, so the catch below substitutes -1
                // instead of failing the whole load.
                this.CountNum = info.GetInt32("CountNum");
            }
            catch (Exception)
            {
                this.CountNum = -1;
            }
            try
            {
                // If this read fails, Result keeps its default enum value because the catch block
                // does nothing.
                this.Result = (BackupRestoreResult)info.GetValue("Result", typeof(BackupRestoreResult));
            }
            catch
            {
            }
            // Unlike CountNum and Result, this read has no guard, so a missing module key aborts
            // deserialization.
            this.BackupRestoreModule = (BackupRestoreModule)info.GetValue("BackupRestoreModule", typeof(BackupRestoreModule));
        }

        /// <summary>
        /// Writes the six keys the constructor reads; the owner and display fields are not stored.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("Name", this.Name);
            info.AddValue("Path", this.Path);
            info.AddValue("IsCheck", this.IsCheck);
            info.AddValue("CountNum", this.CountNum);
            info.AddValue("Result", this.Result);
            info.AddValue("BackupRestoreModule", this.BackupRestoreModule);
        }

        public int CountNum
        {
            get
            {
                return this._Count;
            }
            set
            {
                this._Count = value;
            }
        }

        public string Name
        {
            get
            {
                return this._Name;
            }
            set
            {
                this._Name = value;
            }
        }

        public string Path
        {
            get
            {
                return this._Path;
            }
            set
            {
                this._Path = value;
            }
        }

        public BackupRestoreModule BackupRestoreModule { get; set; }

        public bool IsCheck
        {
            get
            {
                return this._IsCheck;
            }
            set
            {
                this._IsCheck = value;
            }
        }

        public BackupRestoreResult Result
        {
            get
            {
                return this._backupRestoreResult;
            }
            set
            {
                this._backupRestoreResult = value;
            }
        }

        public bool IsSupport
        {
            get
            {
                // For example, a module whose numeric value is 1000 or more yields false, as does
                // Calendar; any other module below 1000 yields true.
                return ((((int)this.BackupRestoreModule) < 1000) && (this.BackupRestoreModule != BackupRestoreModule.Calendar));
            }
        }

        public LibPhoneCategory PhoneCategory
        {
            get
            {
                // Delegates to the owning BackupRestoreInfo, which is not among the serialized
                // values.
                return this._Owner.PhoneCategory;
            }
        }
    }
}
