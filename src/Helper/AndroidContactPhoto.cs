/*
 * Adds a ContactId and a load flag to ContactPhoto; the Image itself stays in the base Data
 * property.
 */
namespace BackupInfoParse.Helper
{
    /// <summary>
    /// 联系人头像
    /// </summary>
    public class AndroidContactPhoto : ContactPhoto
    {

        private int _contactId;
        /// <summary>
        /// 联系人ID
        /// </summary>
        public int ContactId
        {
            get { return _contactId; }
            set { _contactId = value;}
        }
        /// <summary>
        /// 是否加载了真正的图片数据，如果没加载则是小图数据
        /// </summary>
        public bool IsLoadedPhoto { get; set; }
    }
}
