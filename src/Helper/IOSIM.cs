/*
 * An IM entry for iOS contacts that keeps two separate enums, IMType for the label kind and
 * IMServiceKind for the service, plus a LabelKey and an Identifier. Only IMType feeds IMName.
 */
using PriviZo.PDI.rfc2426;

namespace BackupInfoParse.Helper
{
    public class IOSIM : IM
    {
        public IOSIM()
        {
           
        }


        private IOSIMType iMType;
        /// <summary>
        /// IM类型
        /// </summary>
        public IOSIMType IMType
        {
            get { return iMType; }
            set { iMType = value; }
        }

        /// <summary>
        /// Stays at the enum default unless set; the converter sets it only when the vCard label
        /// matches one of the service names it looks for.
        /// </summary>
        private IOSIMServiceKind iMServiceKind;
        /// <summary>
        /// IM服务类型
        /// </summary>
        public IOSIMServiceKind IMServiceKind
        {
            get { return iMServiceKind; }
            set { iMServiceKind = value; }
        }
        

        /// <summary>
        /// IM标签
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
        /// IM类型名
        /// </summary>
        public override string IMName
        {
            get
            {
                if (IMType == IOSIMType.Custom && !string.IsNullOrEmpty(this.Label))
                {
                    return Label;
                }
                return IMType.ToString();
            }
        }

    }
}
