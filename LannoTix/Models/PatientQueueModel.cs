/*
 * Holds data only: a patient with physician relations, motives, weekday filters, date limits and
 * display flags, and no behavior of its own.
 */
using System;
using System.Collections.Generic;
using LannoTix.Models.Db;

namespace LannoTix.Models
{
    public class PatientQueueModel
    {
        public int PatientId { get; set; }

        public Patient Patient { get; set; }

        public List<PhysicianPatientRelation> Relations { get; set; }

        public List<string> Motives { get; set; }

        public List<WeekDayFilter> QueueFilters { get; set; }

        public DateTime MaxCreationDate { get; set; }

        /// <summary>
        /// Nullable, unlike MaxCreationDate, so this limit can be left unset.
        /// </summary>
        public DateTime? MaxConfirmationDate { get; set; }

        public bool IsAtHome { get; set; }

        public bool IsUrgent { get; set; }

        public bool ShowPhysicians { get; set; }
    }
}
