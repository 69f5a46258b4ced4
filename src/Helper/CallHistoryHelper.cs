/*
 * Reads a call log stored as a binary-serialized DataTable and maps each row to a CallInfo
 * carrying number, start, duration, type and end time. Deserialize opens the file read-only and
 * resolves types through CallHistoryBinder, which admits only a fixed set of framework types. Any
 * failure, whether in opening, binding or casting, leaves the default value. LoadFile then treats
 * that default as an empty log.
 */
namespace BackupInfoParse.Helper
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Data;
    using System.Runtime.Serialization;
    using System.Runtime.Serialization.Formatters.Binary;

    public static class CallHistoryHelper
    {
        public static List<CallInfo> LoadFile(string file)
        {
            List<CallInfo> callhistoryList = new List<CallInfo>();

            if (!string.IsNullOrEmpty(file) && File.Exists(file))
            {
                DataTable tempCallInfos = Deserialize<DataTable>(file);

                // The row count is read only when a table came back. A null result gives zero
                // iterations and therefore an empty list.
                int rowLength = (tempCallInfos != null) ? tempCallInfos.Rows.Count : 0;
                if (tempCallInfos != null && rowLength > 0)
                {
                    DataRow dataRow;
                    CallInfo callInfo;
                    long duration;
                    int callType;
                    for (int i = 0; i < rowLength; i++)
                    {
                        dataRow = tempCallInfos.Rows[i];
                        callInfo = new CallInfo();
                        callInfo.Number = Convert.ToString(dataRow["phonenumber"]);
                        // A DBNull date falls back to the current time. A DBNull duration or call
                        // type falls back to zero.
                        callInfo.StartTime = Convert.IsDBNull(dataRow["date"]) ? DateTime.Now : Convert.ToDateTime(dataRow["date"]);
                        duration = Convert.IsDBNull(dataRow["duration"]) ? 0 : Convert.ToInt64(dataRow["duration"]);
                        // Duration is stored in seconds. A value of 90 gives 00:01:30, and a start
                        // of 10:00:00 then ends at 10:01:30. StartTime is already set here, which
                        // matters because the Duration setter also computes the end from it.
                        callInfo.Duration = TimeSpan.FromSeconds(duration);
                        callType = Convert.IsDBNull(dataRow["calltype"]) ? 0 : Convert.ToInt32(dataRow["calltype"]);
                        // An integer that is not defined in CallType keeps its raw value through
                        // this cast.
                        callInfo.CallType = (CallType)callType;
                        callInfo.EndTime = callInfo.StartTime.AddSeconds(duration);
                        callhistoryList.Add(callInfo);
                    }
                }
            }
            return callhistoryList;
        }

        /// <summary>
        /// Returns default(T) when the file cannot be opened, when the binder rejects a type, or
        /// when the root object is not a T. The cast sits inside the inner try, so it is caught
        /// there too.
        /// </summary>
        internal static T Deserialize<T>(string file)
        {
            T result = default(T);

            Stream stream = null;
            try
            {
                IFormatter formatter = new BinaryFormatter();
                formatter.Binder = new CallHistoryBinder();
                stream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.Read);
                using (stream)
                {
                    try
                    {
                        result = (T)formatter.Deserialize(stream);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                if (stream != null)
                {
                    stream.Close();
                }
            }
            return result;
        }

        private sealed class CallHistoryBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // The lookup uses the assembly-qualified name without throwing. An unresolved name
                // comes back null and is rejected like a disallowed type, which aborts the whole
                // deserialization.
                Type type = Type.GetType(typeName + ", " + assemblyName, false);
                if (type == null || !IsPermitted(type))
                {
                    throw new SerializationException("Unexpected type in call history file: " + typeName);
                }
                return type;
            }

            private static bool IsPermitted(Type type)
            {
                // Array types are unwrapped down to their innermost element, so int[][] is judged
                // as int.
                while (type.IsArray)
                {
                    type = type.GetElementType();
                }
                if (type.IsPrimitive || type.IsEnum)
                {
                    return true;
                }
                // Apart from primitives and enums, only these framework types pass. That includes
                // the DataTable with its property collection and the holder the formatter uses to
                // encode Type and DBNull references.
                return type == typeof(object) || type == typeof(string) || type == typeof(decimal)
                    || type == typeof(DateTime) || type == typeof(DateTimeOffset) || type == typeof(TimeSpan)
                    || type == typeof(Guid) || type == typeof(DBNull) || type == typeof(Version)
                    || type == typeof(BitArray) || type == typeof(ArrayList) || type == typeof(Hashtable)
                    || type == typeof(DataTable) || type == typeof(PropertyCollection)
                    || type.FullName == "System.UnitySerializationHolder";
            }
        }
    }

    /// <summary>
    /// Plain call record. The Duration setter recomputes the end time from the current StartTime,
    /// so StartTime has to be assigned first.
    /// </summary>
    public class CallInfo
    {
        public string Number
        {
            get { return number; }
            set
            {
                number = value;
                formatName = string.Empty;
            }
        }
        public DateTime StartTime
        {
            get { return mStartTime; }
            set { mStartTime = value; }
        }
        public TimeSpan Duration
        {
            get { return m_Duration; }
            set
            {
                m_Duration = value;
                mEndTime = mStartTime.Add(value);
            }
        }
        public CallType CallType
        {
            get { return callType; }
            set { callType = value; }
        }
        public DateTime EndTime
        {
            get
            {
                // The end is clamped on read. An end before the start is replaced by the start, so
                // a negative duration reads as a zero-length call.
                if (mEndTime.CompareTo(mStartTime) == -1)
                {
                    mEndTime = mStartTime;
                }
                return mEndTime;
            }
            set { mEndTime = value; }
        }
        //强制格式化好的名称
        private string formatName = string.Empty;
        //开始时间
        private DateTime mStartTime = DateTime.MinValue;
        //结束时间
        private DateTime mEndTime = DateTime.MinValue;
        //通话时长
        private TimeSpan m_Duration = TimeSpan.MinValue;
        //号码
        private string number;
        //通话类型
        private CallType callType;
    }
}
