/*
 * Holds one Android contact on top of ContactPerson. The constructor puts Android name, photo and
 * note objects into the base fields, and the properties declared with new return them typed by
 * casting with as. The account, ringtone and photo-location strings start empty. TempGroups
 * collects group objects that carry only a name, which is how the vCard converter fills them.
 * ToString uses the text of the base name.
 */
using System.Collections.Generic;
using BackupInfoParse.Helper;

namespace BackupInfoParse.Helper
{
    public class AndroidContact : ContactPerson
    {
        private string _accountName = string.Empty;//账户名字
        /// <summary>
        /// 获取或设置联系人的登录账号名
        /// </summary>
        public string AccountName
        {
            get
            {
                return this._accountName;
            }
            set
            {
                this._accountName = value;
            }
        }
        /// <summary>
        /// 获取或设置联系人名称
        /// </summary>
        public new AndroidName Name
        {
            get
            {
                // The as cast gives null if the base Name was replaced, through a ContactPerson
                // reference, with an object that is not an AndroidName. Callers of this property
                // then see null rather than the plain Name.
                return base.Name as AndroidName;
            }
            set
            {
                base.Name = value;
            }
        }
        /// <summary>
        /// 联系人头像
        /// </summary>
        public new AndroidContactPhoto Photo//头像
        {
            get
            {
                // This property is read-only here. It returns the AndroidContactPhoto made in the
                // constructor, unless the base Photo setter has replaced it, in which case the
                // cast may give null.
                return base.Photo as AndroidContactPhoto;
            }
        }
        /// <summary>
        /// 联系人备注
        /// </summary>
        public new AndroidContactNote Note
        {
            get
            {
                return base.Note as AndroidContactNote;
            }
        }

        /// <summary>
        /// The list is created once with the contact and has no setter, so callers fill the
        /// returned list in place.
        /// </summary>
        private List<AndroidContactGroup> _tempGroups = new List<AndroidContactGroup>();

        public List<AndroidContactGroup> TempGroups
        {
            get
            {
                return this._tempGroups;
            }
        }
        /// <summary>
        /// 自定义来电铃声声
        /// </summary>
        private string _customRingtone = string.Empty;

        /// <summary>
        /// 获取或设置自定义来电铃声
        /// </summary>
        public string CustomRingtone
        {
            get
            {
                return _customRingtone;
            }
            set
            {
                this._customRingtone = value;
            }
        }
        /// <summary>
        /// 联系人帐号类型
        /// </summary>
            private string _accountType = string.Empty;//帐号类型
        /// <summary>
        /// 获取或设置联系人帐号类型
        /// </summary>
        public string AccountType
        {
            get
            {
                return _accountType;
            }
            set
            {
                this._accountType = value;
            }
        }
        /// <summary>
        /// 联系人头像文件路径
        /// </summary>
        private string _photoUri = string.Empty;//头像路径
        /// <summary>
        /// 获取或设置联系人头像文件路径
        /// </summary>
        public string PhotoUri
        {
            get
            {
                return _photoUri;
            }
            set
            {
                this._photoUri = value;
            }
        }
        /// <summary>
        /// 联系人头像文件路径
        /// </summary>
        private string _photoPath = string.Empty;
        /// <summary>
        /// 获取或设置联系人头像文件路径
        /// </summary>
        public string PhotoPath
        {
            get
            {
                return _photoPath;
            }
            set
            {
                this._photoPath = value;
            }
        }

        public AndroidContact()
        {
            // Setting the protected fields, rather than the properties, gives the base class
            // objects of the Android types. That is what lets the hiding getters above cast them
            // successfully.
            this.name = new AndroidName();
            this.photo = new AndroidContactPhoto();
            this.note = new AndroidContactNote();
        }

        public override string ToString()
        {
            // This uses the base Name's ToString, not DisplayName. The text is prefix, FirstName,
            // LastName, MiddleName and suffix run together and trimmed.
            return base.Name.ToString();
        }
    }
}
