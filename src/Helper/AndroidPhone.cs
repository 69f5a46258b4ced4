/*
 * Attaches an AndroidPhoneTypes value and a ContactId to PhoneNumber, and derives PhoneName from
 * the type and the Label.
 */
using System;
using PriviZo.PDI.rfc2426;

namespace BackupInfoParse.Helper
{
    public class AndroidPhone : PhoneNumber
    {

        /// <summary>
        /// 电话类型
        /// </summary>
        private AndroidPhoneTypes type;
        /// <summary>
        /// 电话类型
        /// </summary>
        public AndroidPhoneTypes Type
        {
            get { return type; }
            set { type = value; }
        }

        /// <summary>
        /// PhoneName
        /// </summary>
        public override string PhoneName
        {
            get 
            {
                if(Type == AndroidPhoneTypes.CustomTel && !string.IsNullOrEmpty(this.Label))
                {
                    return Label;
                }
                return Type.ToString();
            }
        }


        public int ContactId { get;set;}
    }
}
