/*
 * Pulls patients, appointments and notes from the server, each with one GET that returns the whole
 * list, or null when the call fails.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using LannoTix.Interfaces.WebServices;
using LannoTix.Models.Db;

namespace LannoTix.DataAccessLayer
{
    public class SyncWebService : WebServiceBase, ISyncWebService
    {
        public Task<List<Patient>> Patients() => Get<List<Patient>>(ApiAccessPoint.Patients);

        /// <summary>
        /// The bool is written into the query as text, so true sends ?office=True.
        /// </summary>
        public Task<List<Appointment>> Appointments(bool isForOffice) => Get<List<Appointment>>(ApiAccessPoint.Appointments, $"?office={isForOffice}");

        public Task<List<Note>> Notes() => Get<List<Note>>(ApiAccessPoint.Notes);
    }
}
