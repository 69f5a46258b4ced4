/*
 * Adds an iOS email type, an integer LabelKey and an Identifier to Email, and derives EmailName
 * from the type and the Label.
 */
namespace BackupInfoParse.Helper
{
    public class IOSEmail : Email
    {
        public IOSEmail()
        {
        }


        private IOSEmailType emailType;
        /// <summary>
        /// 邮箱类型
        /// </summary>
        public IOSEmailType EmailType
        {
            get { return emailType; }
            set { emailType = value; }
        }



        /// <summary>
        /// 邮箱标签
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
        /// EmailName
        /// </summary>
        public override string EmailName
        {
            get
            {
                if (EmailType == IOSEmailType.Custom && !string.IsNullOrEmpty(this.Label))
                {
                    return Label;
                }
                return EmailType.ToString();
            }
        }

    }
}
