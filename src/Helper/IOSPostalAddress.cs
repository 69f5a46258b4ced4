/*
 * A PostalAddress for iOS contacts with a PostalAddressType, a LabelKey and an Identifier;
 * PostalAddressName is derived from the type and the Label.
 */
namespace BackupInfoParse.Helper
{
    public class IOSPostalAddress : PostalAddress
    {
        /// <summary>
        /// Not initialized here, so it holds the enum's zero value until the converter or another
        /// caller sets it.
        /// </summary>
        private PostalAddressType addressType;
        /// <summary>
        /// 地址类型
        /// </summary>
        public PostalAddressType AddressType
        {
            get { return addressType; }
            set { addressType = value; }
        }

        /// <summary>
        /// 地址标签
        /// </summary>
        public int LabelKey { get; set; }

        private int identifier;
        /// <summary>
        /// 唯一标识符
        /// </summary>
        public int Identifier
        {
            get { return identifier; }
            set { identifier = value; }
        }

         /// <summary>
         /// PostalAddressName
         /// </summary>
        public override string PostalAddressName
        {
            get
            {
                if (AddressType == PostalAddressType.Custom && !string.IsNullOrEmpty(this.Label))
                {
                    return Label;
                }
                return AddressType.ToString();
            }
        }
    }
}
