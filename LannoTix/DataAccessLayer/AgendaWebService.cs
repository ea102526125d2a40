/*
 * Posts appointments, patients and week assignments to the agenda endpoints and returns what the
 * server answers.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using LannoTix.Interfaces.WebServices;
using LannoTix.Models.Db;

namespace LannoTix.DataAccessLayer
{
    public class AgendaWebService : WebServiceBase, IAgendaWebService
    {
        public Task<Appointment> SaveAppointment(Appointment appointment) => Post<Appointment>(ApiAccessPoint.Appointments, appointment);

        /// <summary>
        /// Sends the date and physician together and gets back the week's appointments as a list.
        /// </summary>
        public Task<List<Appointment>> AssignWeek(DateTime date, string physicianId) => Post<List<Appointment>>(ApiAccessPoint.AssignWeek, new { Date = date, PhysicianId = physicianId });

        public Task<Patient> SavePatient(Patient patient) => Post<Patient>(ApiAccessPoint.Patients, patient);
    }
}
