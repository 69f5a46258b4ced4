/*
 * A person's name, made of first, last and middle names plus an honorific prefix and suffix; each
 * is stored as given and starts as null. ToString joins prefix, first, last, middle and suffix
 * with no separators and trims the ends. FullName joins first, last and middle only, and falls
 * back to a separately stored full name or a fixed placeholder. The constructors take the last
 * name first.
 */
using System.Text;
using BackupInfoParse.Helper;

namespace BackupInfoParse.Helper
{
    /// <summary>
    /// 表示姓名的对象
    /// </summary>
    public class Name : IName
    {
        /// <summary>
        /// 表示全名
        /// </summary>
        private string fullName;
        /// <summary>
        /// 表示某人的名
        /// </summary>
        private string firstName;
        /// <summary>
        /// 表示某人的姓
        /// </summary>
        private string lastName;
        /// <summary>
        /// 表示某人的中间名
        /// </summary>
        private string middleName;
        /// <summary>
        /// 表示某人姓名前的前缀
        /// </summary>
        private string honorificPerfix;
        /// <summary>
        /// 表示某人姓名后的后缀
        /// </summary>
        private string honorificSuffix;

        public Name()
        {
        }

        public Name(string lastName, string firstName, string middleName)
            : this(lastName, firstName, middleName, string.Empty, string.Empty)
        {
        }

        /// <summary>
        /// The parameter order is last, first, middle, prefix, suffix, and each value goes through
        /// its property setter. The three-argument form passes empty strings for prefix and suffix.
        /// </summary>
        public Name(string lastName, string fristName, string middleName, string honorificPrefix, string honorificSuffix)
        {
            this.LastName = lastName;
            this.FirstName = fristName;
            this.MiddleName = middleName;
            this.HonorificPerfix = honorificPrefix;
            this.HonorificSuffix = honorificSuffix;
        }
        /// <summary>
        /// 获取或设置某人的名
        /// </summary>
        public string FirstName
        {
            get
            {
                return this.firstName;
            }
            set
            {
                this.firstName = value;
            }
        }
        /// <summary>
        /// 获取或设置某人的姓
        /// </summary>
        public string LastName
        {
            get
            {
                return this.lastName;
            }
            set
            {
                this.lastName = value;
            }
        }
        /// <summary>
        /// 获取或设置某人的中间名
        /// </summary>
        public string MiddleName
        {
            get
            {
                return this.middleName;
            }
            set
            {
                this.middleName = value;
            }
        }
        /// <summary>
        /// 获取或设置联系人的全名
        /// </summary>
        public string FullName
        {
            get
            {
                // Unlike ToString, this leaves out prefix and suffix; without name parts it is the
                // assigned full name, and the result is never empty because it falls back to "未命名".
                string name = this.FirstName + this.LastName + this.MiddleName;
                // Null parts concatenate as empty, so the stored full name is used only when all
                // three parts are null or empty. For example, FirstName "Ann" with the rest null
                // gives "Ann".
                if (string.IsNullOrEmpty(name))
                {
                    name = string.IsNullOrEmpty(fullName) ? "未命名" : fullName;
                }
                // Trim runs after the fallback, so a stored full name of "  Ann " comes back as
                // "Ann". A whitespace-only join such as FirstName " " is not empty, so it skips
                // the fallback and trims to an empty result.
                return name.Trim();
            }
            set
            {
                fullName = value;
            }
        }
        /// <summary>
        /// 获取某人姓名前的前缀
        /// </summary>
        public string HonorificPerfix
        {
            get
            {
                return this.honorificPerfix;
            }
            set
            {
                this.honorificPerfix = value;
            }
        }
        /// <summary>
        /// 获取某人姓名后的后缀
        /// </summary>
        public string HonorificSuffix
        {
            get
            {
                return this.honorificSuffix;
            }
            set
            {
                this.honorificSuffix = value;
            }
        }
        /// <summary>
        /// 对名字进行ToString
        /// </summary>
        /// <returns></returns>
        public override string  ToString()
        {
 	         // StringBuilder.Append with a null string appends nothing, so unset parts drop out;
 	         // when every part is null, the result is an empty string.
 	         StringBuilder result = new StringBuilder();
            result.Append(this.HonorificPerfix);
            result.Append(this.FirstName);
            result.Append(this.LastName);
            result.Append(this.MiddleName);
            result.Append(this.HonorificSuffix);
            // Trim removes whitespace only at the two ends, and no space is added between parts,
            // so FirstName "Ann" and LastName "Lee" give "AnnLee".
            return result.ToString().Trim();
        }

    }
}
