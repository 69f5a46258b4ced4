/*
 * Base record for a book's Name and Type strings, both starting empty; the Name setter stores a
 * new value only when string.Compare reports a difference.
 */
using System;

namespace BackupInfoParse.Helper
{
    public class BookInfo
    {
        public string Name
        {
            get { return mName; }

            set
            {
                if (string.Compare(mName, value) != 0)
                {
                    mName = value;
                }
            }
        }

        public string Type
        {
            get { return type; }

            set { type = value; }
        }

        private string mName = string.Empty;
        private string type = string.Empty;

    }
}
