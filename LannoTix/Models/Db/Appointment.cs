using System;
using SQLite;

namespace LannoTix.Models.Db
{
    public class Appointment
    {
        [PrimaryKey]
        public int Id { get; set; }

        public int PatientId { get; set; }

        public string PhysicianId { get; set; }

        public string PhysicianName { get; set; }

        public string OfficeName { get; set; }

        public DateTime StartDateTime { get; set; }

        public AppointmentStatus Status { get; set; }

        public string Subject { get; set; }

        public string Description { get; set; }

        public bool HasAsset { get; set; }

        public bool IsAtHome { get; set; }

        public bool BillReminder { get; set; }

        public bool IsBlocked { get; set; }

        /// <summary>
        /// A personal appointment of the physician, with no patient; the agenda counts leave it out.
        /// </summary>
        public bool IsPrivate { get; set; }

        /// <summary>
        /// Minutes.
        /// </summary>
        public int Duration { get; set; }
    }
}
