using System;
using System.Collections.Generic;
using LannoTix.Models.Db;

namespace LannoTix.Models.Local
{
    /// <summary>
    /// One day of one physician's agenda, as its header counts and shows it.
    /// </summary>
    public class AgendaDayModel
    {
        public DateTime Date { get; set; }

        public string UserId { get; set; }

        public List<Appointment> Appointments { get; set; }

        /// <summary>
        /// The notes shown in the agenda on that day.
        /// </summary>
        public List<Note> Notes { get; set; }
    }
}
