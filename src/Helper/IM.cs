/*
 * Abstract base for IM entries: ID, Value and Owner are stored here, while each subclass supplies
 * IMName from its own type enum.
 */
using PriviZo.PDI.rfc2426;

namespace BackupInfoParse.Helper
{
    public abstract class IM : LabelModelBase, IIM
    {
        private int id;
        /// <summary>
        /// id
        /// </summary>
        public int ID
        {
            get { return id; }
            set { id = value; }
        }

        private string value;
        /// <summary>
        /// 值
        /// </summary>
        public string Value
        {
            get { return value; }
            set { this.value = value; }
        }

        /// <summary>
        /// Typed as ContactPerson, so the as-cast in the Owner setter stores null for any
        /// IContactPerson that is not a ContactPerson.
        /// </summary>
        private ContactPerson owner;

        /// <summary>
        /// 属于的联系人
        /// </summary>
        public IContactPerson Owner
        {
            get { return owner; }
            set { owner = value as ContactPerson; }
        }


        /// <summary>
        /// IM名称
        /// </summary>
        public abstract string IMName { get; }

    }
}
