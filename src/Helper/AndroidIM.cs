/*
 * Adds a ContactId and an AndroidIMType to IM, and derives the display name IMName from that type
 * and the base Label.
 */
using System;
using PriviZo.PDI.rfc2426;

namespace BackupInfoParse.Helper
{
    public class AndroidIM : IM
    {
        public AndroidIM()
        {
            
        }


        public int ContactId { get; set; }

        /// <summary>
        /// IM类型
        /// </summary>
        private AndroidIMType type;
        /// <summary>
        /// IM类型
        /// </summary>
        public AndroidIMType Type
        {
            get { return type; }
            set { type = value; }
        }

        /// <summary>
        /// IM地址
        /// </summary>
        internal string ImAddress 
        {
            get { return this.Value; }
            set { this.Value = value;}
        }

        /// <summary>
        /// IM类型名
        /// </summary>
        public override string IMName
        {
            get 
            { 
                if(Type == AndroidIMType.Custom && !string.IsNullOrEmpty(this.Label))
                {
                    return Label;                                                 
                }
                return Type.ToString();
            }
        }

    }
}
