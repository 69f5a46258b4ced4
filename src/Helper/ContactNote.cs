/*
 * Wraps one note string that starts out empty; the one-argument constructor chains to the default
 * one and then stores the given text.
 */
namespace BackupInfoParse.Helper
{
    /// <summary>
    /// 备注类型
    /// </summary>
    public class ContactNote
    {
        public ContactNote()
        {
            
        }
        /// <summary>
        /// Passing null for Data leaves Note null, replacing the empty default.
        /// </summary>
        public ContactNote(string Data)
            : this()
        {
            this.Note = Data;            
        }

        /// <summary>
        /// 备注
        /// </summary>
        private string note = string.Empty;
        /// <summary>
        /// 备注
        /// </summary>
        public string Note
        {
            get { return note; }
            set { note = value; }
        }
    }
}
