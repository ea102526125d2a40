using System.Collections.Generic;
using System.Threading.Tasks;
using LannoTix.DataAccessLayer;
using LannoTix.Interfaces.WebServices;
using LannoTix.Models.Db;
using Mobile.Core.Helpers;

namespace LannoTix.Services
{
    /// <summary>
    /// Uploads the record of each send (its log and items) to the server.
    /// </summary>
    public static class SmsTraceService
    {
        /// <summary>
        /// The log is marked uploaded only when the server took it, so SendAll tries it again.
        /// </summary>
        public static async Task Send(SmsBulkLog smsBulkLog)
        {
            List<SmsLogItem> items = await DbAccessor.Current.Table<SmsLogItem>().Where(x => x.BulkLogId == smsBulkLog.Id).ToListAsync();
            ISmsTraceWebService smsTraceWebService = MobileUnity.Resolve<ISmsTraceWebService>();
            await smsTraceWebService.Send(smsBulkLog, items);
            if (smsTraceWebService.IsSuccess)
            {
                smsBulkLog.IsUploaded = true;
                await DbAccessor.Current.UpdateAsync(smsBulkLog);
            }
        }

        public static async Task SendAll()
        {
            foreach (SmsBulkLog smsBulkLog in await DbAccessor.Current.Table<SmsBulkLog>().Where(x => !x.IsUploaded).ToListAsync())
            {
                await Send(smsBulkLog);
            }
        }
    }
}
