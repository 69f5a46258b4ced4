/*
 * Extends PostalAddress with a ContactId, a free-text DisplayAddress, an address type and a
 * PostalAddressName derived from the type.
 */
using System;

namespace BackupInfoParse.Helper
{
    public class AndroidPostalAddress : PostalAddress
    {
        public int ContactId { get; set; }

        /// <summary>
        /// Starts empty rather than null; it is stored separately and is not built from the base
        /// address fields here.
        /// </summary>
        private string _displayAddress = string.Empty;
        /// <summary>
        /// 地址
        /// </summary>
        public string DisplayAddress
        {
            get { return _displayAddress; }
            set { _displayAddress = value;}
        }

        /// <summary>
        /// 邮政编码
        /// </summary>
        internal string ZipCode
        {
            get { return Postcode; }
            set { Postcode = value;}
        }

        private AndroidPostalAddressTypes type;
        /// <summary>
        /// 地址类型
        /// </summary>
        public AndroidPostalAddressTypes Type
        {
            get { return type; }
            set { type = value; }
        }
        
        /// <summary>
        /// 获取地址的类型名
        /// </summary>
        public override string PostalAddressName
        {
            get
            {
                if (Type == AndroidPostalAddressTypes.Custom && !string.IsNullOrEmpty(Label))
                {
                    return Label;
                }
                return Type.ToString();
            }
        }
    }
}
