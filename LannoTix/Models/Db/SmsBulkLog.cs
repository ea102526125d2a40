using System;
using SQLite;

namespace LannoTix.Models.Db
{
    /// <summary>
    /// One send to many patients; its SmsLogItems point back to it by Id.
    /// </summary>
    public class SmsBulkLog
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        public int AppointmentCount { get; set; }

        public int SmsSent { get; set; }

        public DateTime Date { get; set; }

        public DateTime CalendarDate { get; set; }

        public bool IsForOffice { get; set; }

        public bool IsManual { get; set; }

        public SmsType Type { get; set; }

        public string PhysicianName { get; set; }

        public string PhysicianId { get; set; }

        public string Text { get; set; }

        /// <summary>
        /// Set once the trace has reached the server, so later uploads skip it.
        /// </summary>
        public bool IsUploaded { get; set; }
    }
}
