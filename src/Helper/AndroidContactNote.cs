/*
 * Adds an integer ID and a ContactId to ContactNote; both stay 0 until assigned, and the note text
 * itself lives in the base class.
 */
namespace BackupInfoParse.Helper
{
    public class AndroidContactNote : ContactNote
    {
        private int _id;
        public int ID
        {
            get { return _id; }
            set { _id = value;}
        }
        private int _contactId;
        public int ContactId
        {
            get { return _contactId; }
            set { _contactId = value;}
        }
    }
}
