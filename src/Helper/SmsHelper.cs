/*
 * Turns a stored sms.dat file into a list of SmsInfo records, numbering them in row order and
 * filling in defaults for empty date and read cells.
 */
namespace BackupInfoParse.Helper
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.IO;

    public static class SmsHelper
    {
        /// <summary>
        /// Reads sms.dat, a serialized DataTable with a row a message: number, content, date,
        /// type (SmsCollectionTypes) and read.
        /// </summary>
        public static List<SmsInfo> LoadFile(string file)
        {
            List<SmsInfo> smsList = new List<SmsInfo>();
            // A null, empty or missing path gives an empty list, never null.
            if (!string.IsNullOrEmpty(file) && File.Exists(file))
            {
                DataTable tempSmsInfos = CallHistoryHelper.Deserialize<DataTable>(file);
                if (tempSmsInfos != null)
                {
                    foreach (DataRow dataRow in tempSmsInfos.Rows)
                    {
                        SmsInfo smsInfo = new SmsInfo();
                        // IDs run from 1 in the order of the table's rows.
                        smsInfo.ID = smsList.Count + 1;
                        smsInfo.Number = Convert.ToString(dataRow["number"]);
                        smsInfo.Context = Convert.ToString(dataRow["content"]);
                        // A date cell holding DBNull is replaced by the time of loading.
                        smsInfo.Date = Convert.IsDBNull(dataRow["date"]) ? DateTime.Now : Convert.ToDateTime(dataRow["date"]);
                        smsInfo.Type = Convert.ToInt32(dataRow["type"]);
                        // A DBNull read cell counts as unread.
                        smsInfo.Read = !Convert.IsDBNull(dataRow["read"]) && Convert.ToBoolean(dataRow["read"]);
                        smsList.Add(smsInfo);
                    }
                }
            }
            return smsList;
        }
    }
}
