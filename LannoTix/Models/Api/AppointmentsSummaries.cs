/*
 * Carries the answer of SmsSummary: one summary per patient, each with its patient id, the patient
 * and that patient's appointments, along with the office's physicians.
 */
using System.Collections.Generic;
using LannoTix.Models.Db;

namespace LannoTix.Models.Api
{
    public class AppointmentsSummaries
    {
        public List<PatientAppointmentSummary> Summaries { get; set; }

        /// <summary>
        /// Null when the server sends no physician list.
        /// </summary>
        public List<OfficePhysician> Physicians { get; set; }
    }

    public class PatientAppointmentSummary
    {
        public int PatientId { get; set; }

        public Patient Patient { get; set; }

        public List<Appointment> Appointments { get; set; }
    }
}
