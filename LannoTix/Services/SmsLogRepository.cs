using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LannoTix.DataAccessLayer;
using LannoTix.Models.Db;

namespace LannoTix.Services
{
    public static class SmsLogRepository
    {
        /// <summary>
        /// Stores an SmsBulkLog or an SmsLogItem and fills its Id, so items can point to their log.
        /// </summary>
        public static Task Add(object log)
        {
            return DbAccessor.Current.InsertAsync(log);
        }

        public static async Task<IEnumerable<SmsLogItem>> SmsLogItems(int[] patientIds, SmsType type)
        {
            return await DbAccessor.Current.Table<SmsLogItem>().Where(x => x.SmsType == type && patientIds.Contains(x.PatientId)).ToListAsync();
        }
    }
}
