using System;
using SQLite;

namespace LannoTix.Models.Db
{
    public class Note
    {
        [PrimaryKey]
        public int Id { get; set; }

        /// <summary>
        /// Null for a note of the user's own ("Mes notes").
        /// </summary>
        public int? PatientId { get; set; }

        public string PhysicianId { get; set; }

        public DateTime Date { get; set; }

        public string Title { get; set; }

        public string Message { get; set; }

        public bool ShowInHome { get; set; }

        public bool ShowInAgenda { get; set; }
    }
}
