/*
 * Loads a list of notes from a binary-serialized file. NoteBinder maps the stored type names onto
 * the local List<IOSNote>, IOSNote and ContentType types. IOSNote controls its own serialized
 * form: GetObjectData writes six named values, and the deserialization constructor reads them back
 * only when exactly six are present. Each loaded note then gets a fresh random key from
 * RandomHelper.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace BackupInfoParse.Helper
{
    /// <summary>
    /// Ios备忘录帮助类
    /// </summary>
    public static class NoteHelper
    {
        public static List<IOSNote> LoadFile(string file)
        {
            // Returns null, not an empty list, when the path is empty or the file is missing.
            // Deserialization errors are not caught here and reach the caller.
            List<IOSNote> rlt = null;
            if (!string.IsNullOrEmpty(file) && File.Exists(file))
            {
                using (Stream fStream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    IFormatter formatter = new BinaryFormatter();

                    formatter.Binder = new NoteBinder();

                    rlt = (List<IOSNote>)formatter.Deserialize(fStream);
                }
            }

            return rlt;
        }
    }

    [Serializable]
    public class IOSNote : ISerializable
    {
        public string Label
        {
            get { return label; }
            set { label = value; }
        }

        public string Title
        {
            get { return title; }
            set { title = value; }
        }

        public string Content
        {
            get { return content; }
            set { content = value; }
        }

        public DateTime CreateTime
        {
            get { return createTime; }
            set { createTime = value; }
        }

        public DateTime ModifyTime
        {
            get { return modifyTime; }
            set { modifyTime = value; }
        }

        public string Key { get; set; }

        public ContentType Type { get; set; }

        private string label;
        private string title;
        private string content;
        private DateTime createTime = DateTime.Now;
        private DateTime modifyTime = DateTime.Now;

        protected IOSNote(SerializationInfo info, StreamingContext context)
        {
            // With any other member count, every field keeps its initializer: null strings, both
            // times set to the moment of construction, and no Key.
            if (info.MemberCount == 6)
            {
                this.Label = info.GetString("Label");
                this.Title = info.GetString("Title");
                this.Content = info.GetString("Content");
                this.CreateTime = info.GetDateTime("CreateTime");
                this.ModifyTime = info.GetDateTime("ModifyTime");
                this.Type = (ContentType)info.GetValue("Type", typeof(ContentType));
                // Key is not stored. It is rebuilt on every load as "Note/" plus a non-negative
                // random int, so the same note gets a different key each time it is loaded.
                this.Key = "Note/" + RandomHelper.Next();
            }
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Key is left out here, which keeps the count at six to match the check in the
            // constructor.
            info.AddValue("Label", this.Label);
            info.AddValue("Title", this.Title);
            info.AddValue("Content", this.Content);
            info.AddValue("CreateTime", this.CreateTime);
            info.AddValue("ModifyTime", this.ModifyTime);
            info.AddValue("Type", this.Type);
        }
    }

    public static class RandomHelper
    {
        private static int GetRandomSeed()
        {
            byte[] bytes = new byte[4];
            // Four cryptographic random bytes become the seed of the one shared Random instance.
            // They may form a negative int, which Random accepts as a seed.
            System.Security.Cryptography.RNGCryptoServiceProvider rng = new System.Security.Cryptography.RNGCryptoServiceProvider();
            rng.GetBytes(bytes);
            return BitConverter.ToInt32(bytes, 0);
        }

        private static Random _random = new Random(GetRandomSeed());

        public static int Next()
        {
            return _random.Next();
        }
    }

    public class NoteBinder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            // Matching ignores assemblyName and uses substrings. Any generic list type name that
            // mentions both words binds to List<IOSNote>, whatever its namespace.
            if (typeName.Contains("List") && typeName.Contains("IOSNote"))
            {
                return typeof(List<IOSNote>);
            }

            // Only the text after the last dot is compared. A name with no dot gives LastIndexOf
            // -1, so the whole name is used.
            if (typeName.Substring(typeName.LastIndexOf(".") + 1) == "IOSNote")
            {
                return typeof(IOSNote);
            }

            if (typeName.Substring(typeName.LastIndexOf(".") + 1) == "ContentType")
            {
                return typeof(ContentType);
            }

            // Every other name resolves to object.
            return typeof(object);
        }
    }
}
