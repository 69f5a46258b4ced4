/*
 * Base for per-category converters that turn one parsed vCard into a contact; AddressBookHelper
 * picks the subclass.
 */
using PriviZo.PDI.rfc2426;

namespace BackupInfoParse.Helper
{
    public abstract class VcardConverter
    {
        public abstract IContactPerson BuildContactFromvCard(vCardEx card);
    }
}
