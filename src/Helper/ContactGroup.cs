/*
 * A plain contact group holding a name, a note, an ID, three independent flags and a member list.
 * The list is created along with the group and is exposed only through a getter. Members are
 * therefore added or removed on the returned list itself, and the group keeps that one list
 * instance for its whole lifetime.
 */
using System.Collections.Generic;

namespace BackupInfoParse.Helper
{
    /// <summary>
    /// 联系人组
    /// </summary>
    public class ContactGroup : IContactGroup
    {
        #region Filed
        private int mId;
        /// <summary>
        /// Created once here; Persons returns this same instance and has no setter, so the member
        /// list is never null.
        /// </summary>
        private List<IContactPerson> mContacts = new List<IContactPerson>();
        /// <summary>
        /// Each of these three flags is set on its own; nothing in this class keeps them mutually
        /// exclusive.
        /// </summary>
        private bool mIsUnGroup;
        private bool mIsDefaultGroup;
        private bool mIsFavoriteGroup;

        private string name;
        /// <summary>
        /// 分组名
        /// </summary>
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// 组中的联系人
        /// </summary>
        public List<IContactPerson> Persons
        {
            get { return mContacts; }
        }

        private string note;
        /// <summary>
        /// 联系人组的说明
        /// </summary>
        public string Note
        {
            get { return note; }
            set { note = value; }
        }

        #endregion

        #region IContactGroup 成员

        /// <summary>
        /// 组标识
        /// </summary>
        public int ID
        {
            get { return mId; }
            set { mId = value; }
        }


        /// <summary>
        /// 是否是未分组
        /// </summary>
        public bool IsUnGroup
        {
            get { return mIsUnGroup; }
            set { mIsUnGroup = value; }
        }

        /// <summary>
        /// 是否为默认联系人组
        /// </summary>
        public bool IsDefaultGroup
        {
            get { return mIsDefaultGroup; }
            set { mIsDefaultGroup = value; }
        }


        /// <summary>
        /// 是否是常用联系人
        /// </summary>
        public bool IsFavoriteGroup
        {
            get { return mIsFavoriteGroup; }
            set { mIsFavoriteGroup = value; }
        }

        /// <summary>
        /// An untyped slot for any caller object; the group itself never reads it.
        /// </summary>
        public object Tag
        {
            get;
            set;
        }

        #endregion
    }
}
