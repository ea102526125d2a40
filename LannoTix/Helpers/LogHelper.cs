using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LannoTix.Interfaces.WebServices;
using LannoTix.Models.Local;
using Mobile.Core.Helpers;

namespace LannoTix.Helpers
{
    public static class LogHelper
    {
        /// <summary>
        /// Sends the report to the server; when that fails it waits in GlobalSettings and goes,
        /// oldest first, with the next report that gets through.
        /// </summary>
        public static async Task ReportErrorOrSave(Exception ex)
        {
            GlobalSettings settings = GlobalSettings.Current;
            settings.PendingErrors.Add(new KeyValuePair<DateTime, string>(DateTime.Now, ex.ToString()));
            IErrorWebService errorWebService = MobileUnity.Resolve<IErrorWebService>();
            foreach (KeyValuePair<DateTime, string> report in settings.PendingErrors.ToList())
            {
                await errorWebService.Send(report.Key, report.Value);
                if (!errorWebService.IsSuccess)
                {
                    break;
                }

                settings.PendingErrors.Remove(report);
            }

            GlobalSettings.Save();
        }
    }
}
