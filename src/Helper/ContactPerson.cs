/*
 * Base contact record for the platform-specific contacts. It holds an integer ID, name, photo,
 * note, nickname, starred flag and birthday. It also holds lists of phones, IMs, postal addresses,
 * emails, organizations, date events and websites, and an int-keyed group dictionary. Subclasses
 * put their own name, photo and note objects into the protected fields. Every collection is
 * created with the object and filled in place, and only Phones and Emails can be swapped for
 * another list. FormattedName is worked out lazily from the name.
 */
using System;
using System.Collections.Generic;
using BackupInfoParse.Helper;

namespace BackupInfoParse.Helper
{
    /// <summary>
    /// 表示联系人对象
    /// </summary>
    public abstract class ContactPerson: IContactPerson
    {
        private int id;
        /// <summary>
        /// 获取或设置联系人ID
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
        /// 联系人姓名
        /// </summary>
        protected Name name;
        /// <summary>
        /// 获取或设置联系人姓名
        /// </summary>
        public Name Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
            }
        }
        /// <summary>
        /// 联系人格式化名
        /// </summary>
        private string formattedName;
        /// <summary>
        /// 获取或设置联系人格式化名
        /// </summary>
        public string FormattedName
        {
            get
            {
                // A stored non-empty value wins. Otherwise the text comes from Name.ToString and
                // is cached only if it is non-empty. Once cached, later name changes no longer
                // show here until FormattedName is set again, for example to null or empty.
                string name = this.formattedName;
                if (string.IsNullOrEmpty(name))
                {
                    name = this.name.ToString();
                    if (!string.IsNullOrEmpty(name))
                    {
                        this.formattedName = name;
                    }
                }
                return name;
            }
            set
            {
                this.formattedName = value;
            }
        }
        /// <summary>
        /// 联系人头像
        /// </summary>
        protected ContactPhoto photo;
        /// <summary>
        /// 获取或设置联系人头像
        /// </summary>
        public IContactPhoto Photo
        {
            get
            {
                // The photo is returned through the IContactPhoto interface, and subclasses cast
                // it back to their own photo type.
                return this.photo;
            }
            set
            {
                // The as cast stores null when the given object implements IContactPhoto but is
                // not a ContactPhoto. The previous photo is then dropped, not kept.
                this.photo = value as ContactPhoto;
            }
        }
        /// <summary>
        /// 设置联系人是否收藏
        /// </summary>
        private bool _starred;//收藏
        /// <summary>
        /// 获取或设置联系人是否收藏
        /// </summary>
        public bool Starred
        {
            get
            {
                return _starred;
            }
            set
            {
                this._starred = value;
            }
        }
        /// <summary>
        /// 联系人备注
        /// </summary>
        protected ContactNote note;
        /// <summary>
        /// 获取或设置联系人备注
        /// </summary>
        public virtual ContactNote Note
        {
            get
            {
                return this.note;
            }
            set
            {
                this.note = value;
            }
        }
        /// <summary>
        /// 昵称等在Label中的对象
        /// </summary>
        private NickName nickName;

        /// <summary>
        /// Virtual, like Note, so a subclass can override it; the backing field starts as null.
        /// </summary>
        public virtual NickName NickName
        {
            get
            {
                return this.nickName;
            }
            set
            {
                this.nickName = value;
            }
        }
        /// <summary>
        /// 联系人生日
        /// </summary>
        private DateTime birthday = DateTime.Now;
        /// <summary>
        /// 获取或设置联系人生日
        /// </summary>
        public DateTime Birthday
        {
            // The backing field is initialised to DateTime.Now when the contact is created. A
            // contact whose birthday is never set therefore reports its creation time.
            get
            {
                return birthday;
            }
            set
            {
                birthday = value;
            }
        }
        /// <summary>
        /// 联系人电话
        /// </summary>
        private List<IPhoneNumber> phones = new List<IPhoneNumber>();
        /// <summary>
        /// 获取或设置联系人电话
        /// </summary>
        public List<IPhoneNumber> Phones
        {
            get
            {
                return phones;
            }
            set
            {
                // Replacing the list detaches any list a caller kept from the getter; later
                // additions to that old list no longer reach the contact.
                phones = value;
            }
        }
        /// <summary>
        /// 联系人QQ等
        /// </summary>
        public List<IIM> ims = new List<IIM>();
        /// <summary>
        /// 获取或设置联系人QQ等
        /// </summary>
        public List<IIM> IMs
        {
            get
            {
                // The public field ims is this same list, so adding through either one reaches the
                // same contents.
                return ims;
            }
        }
        /// <summary>
        /// 联系人地址
        /// </summary>
        public List<IPostalAddress> postalAddresses = new List<IPostalAddress>();
        /// <summary>
        /// 获取或设置联系人地址
        /// </summary>
        public List<IPostalAddress> PostalAddresses
        {
            get
            {
                // The public field postalAddresses is this same list, so additions through either
                // one are shared.
                return postalAddresses;
            }
        }
        /// <summary>
        /// 联系人邮箱
        /// </summary>
        private List<IEmail> emails = new List<IEmail>();
        /// <summary>
        /// 获取或设置联系人邮箱
        /// </summary>
        public List<IEmail> Emails
        {
            get
            {
                return emails;
            }
            set
            {
                // As with Phones, assigning a new list here detaches any list reference taken
                // earlier.
                emails = value;
            }
        }
        /// <summary>
        /// 联系人的企业信息
        /// </summary>
        private List<IOrganization> organizations = new List<IOrganization>();
        /// <summary>
        /// 获取或设置联系人的企业信息
        /// </summary>
        public List<IOrganization> Organizations
        {
            get
            {
                return organizations;
            }
        }
        /// <summary>
        /// 联系人的事件信息
        /// </summary>
        private List<IDateEvent> dateEvents = new List<IDateEvent>();
        /// <summary>
        /// 获取或设置联系人的事件信息
        /// </summary>
        public List<IDateEvent> DateEvents
        {
            get
            {
                return dateEvents;
            }
        }
        private Dictionary<int, IContactGroup> groups = new Dictionary<int, IContactGroup>();
        /// <summary>
        /// Groups are keyed by an int. Dictionary.Add throws when a key is already present, so
        /// adding a second group under the same key fails.
        /// </summary>
        public Dictionary<int, IContactGroup> Groups
        {
            get
            {
                return groups;
            }
        }

        /// <summary>
        /// 联系人网站
        /// </summary>
        private List<IWebsite> websites = new List<IWebsite>();//website
        /// <summary>
        /// 获取或设置联系人网站
        /// </summary>
        public List<IWebsite> Websites
        {
            get
            {
                return websites;
            }
        }

    }
}
