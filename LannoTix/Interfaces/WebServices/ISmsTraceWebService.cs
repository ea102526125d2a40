/*
 * Declares posting a bulk SMS log with its items; a failure shows in IsSuccess rather than as an
 * exception.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using LannoTix.Models.Db;

namespace LannoTix.Interfaces.WebServices
{
    public interface ISmsTraceWebService : IWebService
    {
        Task Send(SmsBulkLog smsBulkLog, IEnumerable<SmsLogItem> items);
    }
}
