/*
 * A shared label-and-key base for labelled contact items, and the abstract email record built on
 * it. Label and Key start as empty strings. Email adds an integer ID and a Value that also starts
 * empty, and leaves EmailName for each subclass to derive from its own type data.
 */
namespace BackupInfoParse.Helper
{
    /// <summary>
    /// 表示带有Lable参数嘚对象的基类型
    /// </summary>
    public class LabelModelBase
    {
        /// <summary>
        /// 备注
        /// </summary>
        private string label = string.Empty;
        /// <summary>
        /// 获取或设置备注
        /// </summary>
        public string Label
        {
            get
            {
                // Both Label and Key start empty, so they read as null only if a caller assigns
                // null.
                return label;
            }
            set
            {
                label = value;
            }
        }
        /// <summary>
        /// 主要用于表示Label的Key值
        /// </summary>
        private string key = string.Empty;
        /// <summary>
        /// 获取或设置主要用于表示Label的Key值
        /// </summary>
        public string Key
        {
            get
            {
                return key;
            }
            set
            {
                key = value;
            }
        }
    }
    /// <summary>
    /// 定义邮箱对象
    /// </summary>
    public abstract class Email : LabelModelBase, IEmail
    {
        /// <summary>
        /// 邮箱的唯一ID
        /// </summary>
        private int id;
        /// <summary>
        /// 获取邮箱的名称
        /// </summary>
        public abstract string EmailName { get; }
        /// <summary>
        /// 邮箱数值
        /// </summary>
        private string value = string.Empty;

        public Email()
        {
        }

        /// <summary>
        /// 获取或设置邮箱的唯一ID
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
        /// 获取或设置邮箱数值
        /// </summary>
        public string Value
        {
            get
            {
                // Value starts as an empty string, so an email created without an address reads as
                // empty, not null.
                return value;
            }
            set
            {
                this.value = value;
            }
        }
    }
}
