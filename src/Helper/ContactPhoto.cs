/*
 * Pairs an integer ID with a System.Drawing.Image; the setter stores the given reference, and this
 * class never disposes it.
 */
using System.Drawing;

namespace BackupInfoParse.Helper
{
    /// <summary>
    /// 联系人头像
    /// </summary>
    public class ContactPhoto : IContactPhoto
    {
        private int id;
        public int ID
        {
            get { return id; }
            set { id = value; }
        }

        private Image data;
        public Image Data
        {
            get { return data; }
            set { data = value; }

        }
    }
}
