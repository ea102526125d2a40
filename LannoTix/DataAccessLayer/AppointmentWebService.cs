/*
 * Requests the SMS summary of one day for a physician and a criteria value.
 */
using System;
using System.Threading.Tasks;
using LannoTix.Interfaces.WebServices;
using LannoTix.Models.Api;

namespace LannoTix.DataAccessLayer
{
    public class AppointmentWebService : WebServiceBase, IAppointmentWebService
    {
        public Task<AppointmentsSummaries> SmsSummary(DateTime date, string physicianId, AppointmentSummaryCriteria criteria)
        {
            // The date is sent as yyyy-MM-dd. A null physician id is sent as an empty, escaped
            // value.
            return Get<AppointmentsSummaries>(ApiAccessPoint.SmsSummary, $"?date={date:yyyy-MM-dd}&criteria={criteria}&physicianId={Uri.EscapeDataString(physicianId ?? "")}");
        }
    }
}
