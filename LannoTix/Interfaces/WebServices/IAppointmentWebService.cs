using System;
using System.Threading.Tasks;
using LannoTix.Models.Api;

namespace LannoTix.Interfaces.WebServices
{
    public interface IAppointmentWebService : IWebService
    {
        /// <summary>
        /// A null physicianId means the signed-in practitioner and "-1" the whole office.
        /// </summary>
        Task<AppointmentsSummaries> SmsSummary(DateTime date, string physicianId, AppointmentSummaryCriteria criteria);
    }
}
