/*
 * A PhoneNumber for iOS contacts holding an IOSPhoneType, a LabelKey and an Identifier, with
 * PhoneName derived from the type and the Label.
 */
namespace BackupInfoParse.Helper
{
    public class IOSPhone :PhoneNumber
    {
        public IOSPhone()
        {
            
        }


        /// <summary>
        /// Starts as Home, so a phone whose type is never set reports "Home" as its PhoneName.
        /// </summary>
        private IOSPhoneType phoneType = IOSPhoneType.Home;
        /// <summary>
        /// 电话类型
        /// </summary>
        public IOSPhoneType PhoneType
        {
            get { return phoneType; }
            set { phoneType = value; }
        }


        /// <summary>
        /// 电话标识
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
        /// PhoneName
        /// </summary>
        public override string PhoneName
        {
            get
            {
                if (PhoneType == IOSPhoneType.Custom && !string.IsNullOrEmpty(this.Label))
                {
                    return Label;
                }
                return PhoneType.ToString();
            }
        }
    }
}
