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
            if (!string.IsNullOrEmpty(file) && File.Exists(file) && Path.GetExtension(file).ToLower() == ".vcf")
            {
                List<vCardEx> card = new List<vCardEx>();

                card = vCardCollection.FromFile(file);
                if (card == null || card.Count == 0)
                {
                    card = vCardCollection.FromFile(file, BackupRestoreInfo.pKey, BackupRestoreInfo.iKey);
                }
                if (card != null && card.Count > 0)
                {
                    IContactPerson person = null;
                    foreach (vCardEx value in card)
                    {
                        person = null;
                        if (info.PhoneCategory == LibPhoneCategory.Android)
                        {
                            VcardConverter converter = new AndroidVcardConverter();
                            person = converter.BuildContactFromvCard(value);
                        }

                        else if (info.PhoneCategory == LibPhoneCategory.iOS)
                        {
                            VcardConverter converter = new IOSVcardConverter();
                            person = converter.BuildContactFromvCard(value);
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
