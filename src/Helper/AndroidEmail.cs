/*
 * Android email entry. EmailAddress is an internal alias for the base Value, ContactID is a plain
 * property, and EmailName turns Type into display text.
 */
using System;
using BackupInfoParse.Helper;

namespace BackupInfoParse.Helper
{
    public class AndroidEmail : Email
    {
        public AndroidEmail()
        {
        }

        internal string EmailAddress
        {
            get { return this.Value; }
            set { this.Value = value; }
        }

        public int ContactID { get; set; }

        private AndroidEmailTypes type;
        public AndroidEmailTypes Type
        {
            get
            {
                return this.type;
            }
            set
            {
                this.type = value;
            }
        }

        public override string EmailName
        {
            get
            {
                // Only a Custom type with a non-empty Label returns the label. Every other case
                // gives the enum member name, including Custom with an empty label, which gives
                // "Custom"; for example, Work gives "Work".
                if (AndroidEmailTypes.Custom == this.Type && !string.IsNullOrEmpty(this.Label))
                {
                    return this.Label;
                }
                return this.Type.ToString();
            }
        }
    }
}
