using System.Collections.Generic;
using System.Threading.Tasks;
using LannoTix.Models.Db;

namespace LannoTix.Interfaces.WebServices
{
    /// <summary>
    /// What a full synchronisation pulls into the local database.
    /// </summary>
    public interface ISyncWebService : IWebService
    {
        Task<List<Patient>> Patients();

        /// <summary>
        /// The signed-in practitioner's appointments, or the whole office's.
        /// </summary>
        Task<List<Appointment>> Appointments(bool isForOffice);

        Task<List<Note>> Notes();
    }
}
