/*
 * Posts a bulk SMS log and its items together in one JSON body of Log and Items, with enums
 * written by name.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using LannoTix.Interfaces.WebServices;
using LannoTix.Models.Db;

namespace LannoTix.DataAccessLayer
{
    public class SmsTraceWebService : WebServiceBase, ISmsTraceWebService
    {
        public Task Send(SmsBulkLog smsBulkLog, IEnumerable<SmsLogItem> items) => Post<object>(ApiAccessPoint.SmsTrace, new { Log = smsBulkLog, Items = items });
    }
}
