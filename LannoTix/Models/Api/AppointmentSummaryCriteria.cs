/*
 * The criterion that IAppointmentWebService.SmsSummary takes to choose which appointments it
 * summarises for a date.
 */
namespace LannoTix.Models.Api
{
    public enum AppointmentSummaryCriteria
    {
        Last,
        BookedThatDay,
        StartThatDay,
        WithAppointmentThisWeek,
        WithAppointmentNextWeek
    }
}
