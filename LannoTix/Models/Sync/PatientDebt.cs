using System;
using LannoTix.Models.Db;

namespace LannoTix.Models.Sync
{
    /// <summary>
    /// One patient's sessions to bill, with their next appointment, else their latest one.
    /// </summary>
    public class PatientDebt
    {
        public Patient Patient { get; set; }

        public SessionsTotal TotalSessions { get; set; }

        public int AppointmentsToBillCount { get; set; }

        public DateTime NextOrLastAppointmentDate { get; set; }

        public bool IsPastAppointment => NextOrLastAppointmentDate < DateTime.Now;
    }

    public class SessionsTotal
    {
        public double TotalDouble { get; set; }
    }
}
