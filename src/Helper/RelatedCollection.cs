/*
 * A list of IOSRelated entries that remembers which contact it belongs to; the owner is fixed at
 * construction and stays null with the parameterless constructor.
 */
using System.Collections.Generic;

namespace BackupInfoParse.Helper
{
    /// <summary>
    /// 关联人列表
    /// </summary>
    public class RelatedCollection : List<IOSRelated>
    {
        public RelatedCollection()
        {
            
        }

        public RelatedCollection(IContactPerson owner)
        {
            this.owner = owner;
        }

        private IContactPerson owner;

        /// <summary>
        /// 属于的联系人
        /// </summary>
        public IContactPerson Owner
        {
            get { return owner; }
        }
    }
}
