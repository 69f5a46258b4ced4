/*
 * A ContactPerson with iOS-specific fields: phonetic name parts, organization, department and job
 * title, a ringtone, original and thumbnail photos, creation and modification times, and related
 * people. The constructor gives Name, NickName, Note and Photo fresh objects, so code that fills
 * the contact can write into them directly. Relateds is created on first read, with this contact
 * as its owner. The string fields start as empty strings and the two times as null.
 */
using System;

namespace BackupInfoParse.Helper
{
    public class IOSContactPerson : ContactPerson
    {
        /// <summary>
        /// No default is set here, so it holds the enum's zero value until assigned.
        /// </summary>
        public ContactType ContactType{get;set;}

        #region Organization
        /// <summary>
        /// Kept separate from JobTitle; nothing in this class copies one into the other.
        /// </summary>
        private string title = string.Empty;
        /// <summary>
        /// 头衔
        /// </summary>
        public string Title
        {
            get { return title; }
            set { title = value; }
        }

        private string firstPhonetic = string.Empty;
        /// <summary>
        /// 名字拼音
        /// </summary>
        public string FirstPhonetic
        {
            get { return firstPhonetic; }
            set { firstPhonetic = value; }
        }

        private string middlePhonetic = string.Empty;
        /// <summary>
        /// 中间名拼音
        /// </summary>
        public string MiddlePhonetic
        {
            get { return middlePhonetic; }
            set { middlePhonetic = value; }
        }

        private string lastPhonetic = string.Empty;
        /// <summary>
        /// 姓拼音
        /// </summary>
        public string LastPhonetic
        {
            get { return lastPhonetic; }
            set { lastPhonetic = value; }
        }

        private string organization = string.Empty;
        /// <summary>
        /// 公司
        /// </summary>
        public string Organization
        {
            get { return organization; }
            set { organization = value; }
        }


        private string department = string.Empty;
        /// <summary>
        /// 部门
        /// </summary>
        public string Department
        {
            get { return department; }
            set { department = value; }
        }

        private string jobTitle = string.Empty;
        /// <summary>
        /// 职位
        /// </summary>
        public string JobTitle
        {
            get { return jobTitle; }
            set { jobTitle = value; }
        }
        #endregion


        #region ringtone
        private IIOSRingTone mRingTone;
        /// <summary>
        /// 联系人铃声
        /// </summary>
        public IIOSRingTone RingTone
        {
            get { return mRingTone; }
            set { mRingTone = value; }
        }
        #endregion

        #region photo
        private IIOSContactPhoto photo_Src;
        /// <summary>
        /// 原始头像
        /// </summary>
        public IIOSContactPhoto PhotoSrc
        {
            get { return photo_Src; }
            set { photo_Src = value; }
        }
        private IIOSContactPhoto thumbnail;
        /// <summary>
        /// 头像缩略图
        /// </summary>
        public IIOSContactPhoto PhotoThumbnail
        {
            get { return thumbnail; }
        }
        #endregion

      
        #region CreationTime
        /// <summary>
        /// Null means no time is known, so a missing timestamp is not confused with a real date.
        /// </summary>
        private DateTime? m_creationTime;
        /// <summary>
        /// 联系人创建时间
        /// </summary>
        public DateTime? CreationTime
        {
            get { return m_creationTime; }
            set { m_creationTime = value; }
        }
        #endregion

        #region LastModificationTime
        private DateTime? m_lastModificationTime;
        /// <summary>
        /// 联系人修改时间
        /// </summary>
        public DateTime? LastModificationTime
        {
            get { return m_lastModificationTime; }
            set { m_lastModificationTime = value; }
        }
        #endregion

        /// <summary>
        /// Fresh objects are created here so that code filling this contact can write into their
        /// members directly instead of creating them first.
        /// </summary>
        public IOSContactPerson()
            : base()
        {
            name = new Name();
            base.NickName = new NickName();
            base.Note = new ContactNote();
            Photo = new IOSContactPhoto();
            
        }

        #region Related
        /// <summary>
        /// Stays null until the Relateds getter first runs.
        /// </summary>
        private RelatedCollection relateds;
        /// <summary>
        /// 相关人
        /// </summary>
        public RelatedCollection Relateds
        {
            // The first read builds a RelatedCollection owned by this contact, and later reads
            // return that same list, so callers never see Relateds as null.
            get
            {
                if (relateds == null)
                {
                    relateds = new RelatedCollection(this);
                }
                return relateds;
            }
        }
        #endregion



    }
}
