/*
 * Android contact name on top of Name, adding an integer ID, an owning contact and a display name.
 * GivenName and FamilyName store nothing of their own: GivenName reads and writes the base
 * LastName, and FamilyName reads and writes the base FirstName. Because the base ToString puts
 * FirstName before LastName, it yields the family name and then the given name.
 */
using BackupInfoParse.Helper;

namespace BackupInfoParse.Helper
{
    /// <summary>
    /// 定义安卓平台的联系人名称
    /// </summary>
    public class AndroidName : Name
    {
        private int id;
        /// <summary>
        /// 获取或设置名称的唯一ID
        /// </summary>
        public int ID
        {
            get
            {
                return this.id;
            }
            set
            {
                this.id = value;
            }
        }
        /// <summary>
        /// 姓名对象所属的联系人对象
        /// </summary>
        private IContactPerson owner;
        /// <summary>
        /// 获取或设置名称所属的联系人对象
        /// </summary>
        public IContactPerson Owner
        {
            get
            {
                return this.owner;
            }
            set
            {
                this.owner = value;
            }
        }
        /// <summary>
        /// This starts as an empty string, unlike the base Name fields, which start as null.
        /// </summary>
        private string displayName = string.Empty;
        /// <summary>
        /// 获取或设置联系人的展示昵称
        /// </summary>
        public string DisplayName
        {
            get
            {
                return displayName;
            }
            set
            {
                displayName = value;
            }
        }
        /// <summary>
        /// 获取或设置联系人的Given姓
        /// </summary>
        public string GivenName { get { return this.LastName; } set { this.LastName = value; } }
        /// <summary>
        /// 获取或设置联系人的Family姓
        /// </summary>
        public string FamilyName { get { return this.FirstName; } set { this.FirstName = value; } }
    }
}
