/*
 * Abstract postal address for a contact. It holds an integer ID; country, country code, province,
 * city, street and postcode strings; an owning contact; and an inherited label and key. The
 * address parts start as null, while Label and Key start empty. Subclasses supply
 * PostalAddressName, the display name of the address type. Owner is exposed as IContactPerson but
 * stored as a ContactPerson.
 */
namespace BackupInfoParse.Helper
{
    /// <summary>
    /// 用于定义联系人地址类型
    /// </summary>
    public abstract class PostalAddress : LabelModelBase, IPostalAddress
    {
        /// <summary>
        /// 地址的ID
        /// </summary>
        private int id;
        /// <summary>
        /// 地址类型归属的联系人
        /// </summary>
        private ContactPerson owner;
        /// <summary>
        /// 获取地址类型的名称
        /// </summary>
        public abstract string PostalAddressName { get; }
        /// <summary>
        /// 国家
        /// </summary>
        private string country;
        /// <summary>
        /// 国家代码
        /// </summary>
        private string countryCode;
        /// <summary>
        /// 城市
        /// </summary>
        private string city;
        /// <summary>
        /// 街道
        /// </summary>
        private string street;
        /// <summary>
        /// 邮政编码
        /// </summary>
        private string postcode;
        /// <summary>
        /// 省份
        /// </summary>
        private string province;

        /// <summary>
        /// Every address part is left null until it is set.
        /// </summary>
        public PostalAddress()
        {
        }

        /// <summary>
        /// 获取或设置地址的ID
        /// </summary>
        public int ID
        {
            get
            {
                return this.id;
            }
            set
            {
                this.id = value;
            }
        }
        /// <summary>
        /// 获取或设置国家
        /// </summary>
        public string Country
        {
            get
            {
                return country;
            }
            set
            {
                country = value;
            }
        }
        /// <summary>
        /// 获取或设置国家地区
        /// </summary>
        public string CountryCode
        {
            // CountryCode is kept apart from Country, and nothing here derives one from the other.
            get
            {
                return countryCode;
            }
            set
            {
                countryCode = value;
            }
        }
        /// <summary>
        /// 获取或设置城市
        /// </summary>
        public string City
        {
            // City and Province are separate fields. The vCard converter fills City from the
            // card's locality and Province from its region.
            get
            {
                return city;
            }
            set
            {
                city = value;
            }
        }
        /// <summary>
        /// 获取或设置街道
        /// </summary>
        public string Street
        {
            get
            {
                return street;
            }
            set
            {
                street = value;
            }
        }
        /// <summary>
        /// 获取或设置邮政编码
        /// </summary>
        public string Postcode
        {
            get
            {
                return postcode;
            }
            set
            {
                postcode = value;
            }
        }
        /// <summary>
        /// 获取或设置省份
        /// </summary>
        public string Province
        {
            get
            {
                return province;
            }
            set
            {
                province = value;
            }
        }

        public IContactPerson Owner
        {
            get
            {
                return this.owner;
            }
            set
            {
                // The as cast stores null for any IContactPerson that is not a ContactPerson. Such
                // an owner is dropped, and the getter then returns null.
                this.owner = value as ContactPerson;
            }
        }
    }
}
