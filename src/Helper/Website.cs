/*
 * Abstract base for a website entry holding ID, Value and Owner; each subclass supplies
 * WebsiteName from its own kind enum and Label.
 */
namespace BackupInfoParse.Helper
{
    public abstract class Website : LabelModelBase, IWebsite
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
        /// Typed as ContactPerson, so the as-cast in the Owner setter turns any other
        /// IContactPerson into null.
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
        /// Website名称
        /// </summary>
        public abstract string WebsiteName { get; }

    }
}
