namespace BackupInfoParse
{
    using System;

    /// <summary>
    /// One short message; Type holds the box code (1 inbox, 2 sent, 3 draft, 4 outbox, 5 failed).
    /// </summary>
    public class SmsInfo
    {
        public int ID { get; set; }

        public string Context { get; set; }

        public DateTime Date { get; set; }

        public string Number { get; set; }

        public bool Read { get; set; }

        public int Type { get; set; }
    }
}
