/*
 * Abstract base for a contact's organization entry. It stores ID, Title, Location, a Primary flag
 * and an Owner, and leaves OrgName to subclasses, which derive it from their own type enum and
 * Label.
 */
namespace BackupInfoParse.Helper
{
    public abstract class Organization : LabelModelBase, IOrganization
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

        private string title;
        /// <summary>
        /// 职位
        /// </summary>
        public string Title
        {
            get { return title; }
            set { title = value; }
        }

        private string location;
        /// <summary>
        /// 地点
        /// </summary>
        public string Location
        {
            get { return location; }
            set { location = value; }
        }

        /// <summary>
        /// Only stored; nothing here keeps a single primary entry per contact.
        /// </summary>
        private bool primary;
        /// <summary>
        /// 是否主公司
        /// </summary>
        public bool Primary
        {
            get { return primary; }
            set { primary = value; }
        }


        /// <summary>
        /// The Owner setter uses an as-cast, so an IContactPerson that is not a ContactPerson is
        /// stored as null.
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
        /// 公司名
        /// </summary>
        public abstract string OrgName { get; }
    }
}
