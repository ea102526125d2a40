using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using LannoTix.Models.Db;

namespace LannoTix.Interfaces.WebServices
{
    /// <summary>
    /// What the agenda and patient pages create or change on the server; each answers the record as stored, with its id.
    /// </summary>
    public interface IAgendaWebService : IWebService
    {
        /// <summary>
        /// Adds an appointment (id 0) or updates the one with its id.
        /// </summary>
        Task<Appointment> SaveAppointment(Appointment appointment);

        /// <summary>
        /// Adds the physician's week template to the week of the date as free slots; answers the slots added.
        /// </summary>
        Task<List<Appointment>> AssignWeek(DateTime date, string physicianId);

        /// <summary>
        /// Adds the patient to the account, or replaces the one with the same id; answers it as stored.
        /// </summary>
        Task<Patient> SavePatient(Patient patient);
    }
}
