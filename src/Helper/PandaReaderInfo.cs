/*
 * Record of reading-app details for one phone: BookPhoneType, version, Identifier, FwVersion,
 * jailbreak state and book count. Each property is a plain pass-through to a string field with no
 * checks, and every field starts null.
 */
namespace BackupInfoParse.Helper
{
    public class PandaReaderInfo
    {
        public string BookPhoneType
        {
            get { return bookPhoneType; }
            set { bookPhoneType = value; }
        }

        /// <summary>
        /// PandaReader在手机上的版本信息
        /// </summary>
        public string PandaReaderVersion
        {
            get { return pandaReaderVersion; }
            set { pandaReaderVersion = value; }
        }

        public string Identifier
        {
            get { return identifier; }
            set { identifier = value; }
        }

        public string FwVersion
        {
            get { return fwVersion; }
            set { fwVersion = value; }
        }

        /// <summary>
        /// PandaReader在此手机上是否已经越狱
        /// </summary>
        public string IsJailbreak
        {
            get { return isJailbreak; }
            set { isJailbreak = value; }
        }

        /// <summary>
        /// 手机上书籍总数目
        /// </summary>
        public string BookCount
        {
            // The count is text, so callers must parse it themselves and handle null when it was
            // never set.
            get { return bookCount; }
            set { bookCount = value; }
        }

        private string bookPhoneType;
        private string pandaReaderVersion;
        private string identifier;
        private string fwVersion;
        /// <summary>
        /// Stored as text rather than bool, so the exact wording of the flag is up to whoever sets
        /// it.
        /// </summary>
        private string isJailbreak;
        private string bookCount;
    }
}
