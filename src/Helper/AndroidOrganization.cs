/*
 * Adds a ContactId and an AndroidOrganizationTypes value to Organization, exposes internal aliases
 * over two base fields, and derives OrgName from the type and the Label.
 */
using System;
using PriviZo.PDI.rfc2426;

namespace BackupInfoParse.Helper
{
    public class AndroidOrganization : Organization
    {
        public int ContactId { get; set; }

        private AndroidOrganizationTypes type;
        /// <summary>
        /// 公司类型
        /// </summary>
        public AndroidOrganizationTypes Type
        {
            get { return type; }
            set { type = value; }
        }

        /// <summary>
        /// 公司
        /// </summary>
        internal string Company 
        {
            get { return Title; }
            set { Title = value; }
        }

        /// <summary>
        /// 职务
        /// </summary>
        internal string Position
        {
            get { return Location; }
            set { Location = value; }
        }

        /// <summary>
        /// 公司名
        /// </summary>
        public override string OrgName
        {
            get 
            {
                if(Type == AndroidOrganizationTypes.Custom && !string.IsNullOrEmpty(this.Label))
                {
                    return Label;
                }
                return Type.ToString();
            }
        }
    }
}
