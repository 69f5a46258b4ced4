/*
 * Reads a .vcf contact file and turns each card into a contact object. The converter used for each
 * card depends on the phone category of the given backup info. If reading without keys yields no
 * cards, the file is read once more with the static key pair on BackupRestoreInfo.
 */
using System;
using System.Collections.Generic;
using PriviZo.PDI.rfc2426;
using System.IO;

namespace BackupInfoParse.Helper
{
    /// <summary>
    /// 转换vcf 为 BackupRestoreInfo对象
    /// </summary>
    public static class AddressBookHelper
    {
        public static List<IContactPerson> LoadFile(BackupRestoreInfo info, string file)
        {
            List<IContactPerson> rlt = new List<IContactPerson>();
            // A path that is empty, missing, or not ending in .vcf (ignoring case, via ToLower)
            // returns the empty list rather than failing.
            if (!string.IsNullOrEmpty(file) && File.Exists(file) && Path.GetExtension(file).ToLower() == ".vcf")
            {
                List<vCardEx> cards = vCardCollection.FromFile(file);
                if (cards == null || cards.Count == 0)
                {
                    // A null or empty result from the plain read triggers one retry with the
                    // class-level keys. If that also gives nothing, the empty list is returned.
                    cards = vCardCollection.FromFile(file, BackupRestoreInfo.pKey, BackupRestoreInfo.iKey);
                }
                if (cards != null && cards.Count > 0)
                {
                    IContactPerson person = null;
                    foreach (vCardEx card in cards)
                    {
                        person = null;
                        // A new converter is built for every card. A category other than the two
                        // checked leaves person null, so that card is skipped.
                        if (info.PhoneCategory == LibPhoneCategory.Android)
                        {
                            VcardConverter converter = new AndroidVcardConverter();
                            person = converter.BuildContactFromvCard(card);
                        }

                        else if (info.PhoneCategory == LibPhoneCategory.iOS)
                        {
                            VcardConverter converter = new IOSVcardConverter();
                            person = converter.BuildContactFromvCard(card);
                        }

                        if (person != null)
                        {
                            rlt.Add(person);
                        }
                    }
                }
            }
            return rlt;
        }
    }
}
