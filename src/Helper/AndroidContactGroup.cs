/*
 * Extends ContactGroup with two string fields, Account and AccountType, both starting as empty
 * strings rather than null.
 */
namespace BackupInfoParse.Helper
{
    public class AndroidContactGroup : ContactGroup
    {
        /// <summary>
        /// 账户
        /// </summary>
        private string _account = string.Empty;
        /// <summary>
        /// The setters store whatever they are given, including null, with no checks.
        /// </summary>
        public string Account
        {
            get { return _account; }
            set { _account = value;}
        }

        /// <summary>
        /// 账户类型
        /// </summary>
        private string _accountType = string.Empty;
        public string AccountType
        {
            get { return _accountType; }
            set { _accountType = value;}
        }
        private string _groupName = string.Empty;
    }
}
