/*
 * Abstract base for a phone entry that keeps the raw Number along with a lazily formatted copy;
 * subclasses supply PhoneName.
 */
namespace BackupInfoParse.Helper
{
    /// <summary>
    /// 电话号码类
    /// </summary>
    public abstract class PhoneNumber :LabelModelBase, IPhoneNumber
    {
        private int id;
        /// <summary>
        /// ID
        /// </summary>
        public int ID
        {
            get { return id; }
            set { id = value; }
        }

        /// <summary>
        /// The cache for FormatNumber; an empty value means it has not yet been computed.
        /// </summary>
        private string formatNumber = string.Empty;
        private string number = string.Empty;
        /// <summary>
        /// 号码
        /// </summary>
        public string Number
        {
            get { return number; }
            // Clearing the cache on every write keeps FormatNumber from returning the previous
            // number's formatting.
            set
            {
                number = value;
                formatNumber = string.Empty;
            }
        }



        /// <summary>
        /// 格式化后的号码
        /// </summary>
        public string FormatNumber
        {
            get 
            {
                // Formats on the first read after a Number change and stores the result; if
                // formatting returns null or an empty string, it is retried on each read.
                if (string.IsNullOrEmpty(formatNumber))
                {
                    formatNumber = StringFormatHelper.PhoneNumberFormat(this.Number, true);
                }
                return formatNumber; 
            }
        }

        private ContactPerson owner;

        /// <summary>
        /// 属于的联系人
        /// </summary>
        public IContactPerson Owner
        {
            get { return owner; }
            set { owner = value as ContactPerson; }
        }


        /// <summary>
        /// 电话名称
        /// </summary>
        public abstract string PhoneName { get; }

    }
}
