using System;
using SQLite;

namespace LannoTix.Models.Db
{
    public class SmsLogItem
    {
        public SmsLogItem()
        {
        }

        /// <summary>
        /// The bulk log must be stored first so its Id is known; a null one leaves BulkLogId null.
        /// </summary>
        public SmsLogItem(DateTime date, SmsBulkLog smsBulkLog, int patientId, string phone, string physicianName)
        {
            Date = date;
            BulkLogId = smsBulkLog?.Id;
            PatientId = patientId;
            Phone = phone;
            PhysicianName = physicianName;
        }

        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        public int? BulkLogId { get; set; }

        public DateTime Date { get; set; }

        public int PatientId { get; set; }

        public string Phone { get; set; }

        public string PhysicianName { get; set; }

        public SmsType SmsType { get; set; }

        public bool IsSuccess { get; set; }
    }
}
