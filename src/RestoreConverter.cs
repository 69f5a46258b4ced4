/*
 * Opens a backup.info file read-only and deserializes it with BinaryFormatter, returning the root
 * as a BackupRestoreInfo. A nested SerializationBinder resolves each type name the stream asks for
 * to one of this assembly's index types. Any name it does not recognize throws, and Converter
 * turns that and every other exception into a null result.
 */
namespace BackupInfoParse
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Runtime.Serialization;
    using System.Runtime.Serialization.Formatters.Binary;

    /// <summary>
    /// Reads the BackupRestoreInfo of a backup.info file.
    /// </summary>
    public static class RestoreConverter
    {
        /// <summary>
        /// Returns null when the file can't be read as a BackupRestoreInfo.
        /// </summary>
        public static BackupRestoreInfo Converter(string path)
        {
            try
            {
                using (Stream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    IFormatter formatter = new BinaryFormatter();
                    formatter.Binder = new BackupInfoBinder();
                    // The as cast gives null when the root object is not a BackupRestoreInfo, so
                    // callers get null both for a wrong root and for a failed read.
                    return formatter.Deserialize(stream) as BackupRestoreInfo;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Binds the index's types by name, so that the same types written by another assembly
        /// load too.
        /// </summary>
        private sealed class BackupInfoBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // A generic list's type name carries its argument's assembly-qualified name, where
                // the last '.' can fall inside the bracketed argument, so the list is matched by
                // substring before the suffix test below.
                if (typeName.Contains("List") && typeName.Contains("BackupRestoreItem"))
                {
                    return typeof(List<BackupRestoreItem>);
                }
                // Only the text after the last '.' is compared, so a type such as
                // HostWritten.BackupRestoreInfo from another namespace and assembly binds to the
                // local type of the same name.
                switch (typeName.Substring(typeName.LastIndexOf(".") + 1))
                {
                    case "BackupRestoreInfo":
                        return typeof(BackupRestoreInfo);
                    case "BackupRestoreItem":
                        return typeof(BackupRestoreItem);
                    case "BackupRestoreModule":
                        return typeof(BackupRestoreModule);
                    case "BackupRestoreResult":
                        return typeof(BackupRestoreResult);
                    case "LibPhoneCategory":
                        return typeof(LibPhoneCategory);
                }
                // Any other type name stops deserialization; Converter catches this and returns
                // null.
                throw new SerializationException("Unexpected type in backup.info: " + typeName);
            }
        }
    }
}
