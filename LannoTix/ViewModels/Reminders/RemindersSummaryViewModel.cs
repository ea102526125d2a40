/*
 * Loads stored bulk SMS log records newest first, hiding those whose SmsSent count is zero unless
 * IncludeLogsAt0 is set, and can delete every bulk record and per-message log item. The flag is
 * read only inside Initialize, so changing it has no effect on Traces until Initialize runs again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LannoTix.DataAccessLayer;
using LannoTix.Models.Db;

namespace LannoTix.ViewModels.Reminders {
    public class RemindersSummaryViewModel : ViewModelBase {
        private IEnumerable<SmsBulkLog> _traces;

        public IEnumerable<SmsBulkLog> Traces {
            get => _traces;
            set {
                if (Equals(Traces, value)) {
                    return;
                }

                _traces = value;
                RaisePropertyChanged();
            }
        }

        private bool _includeLogsAt0;

        public bool IncludeLogsAt0 {
            get => _includeLogsAt0;
            set {
                if (_includeLogsAt0 == value) {
                    return;
                }

                _includeLogsAt0 = value;
                RaisePropertyChanged();
            }
        }

        public async Task Initialize() {
            // OrderByDescending and the later Where are deferred, so Traces holds a query over the
            // fetched list that is re-sorted and re-filtered each time it is enumerated.
            IEnumerable<SmsBulkLog> logs = (await DbAccessor.Current.GetAllAsync<SmsBulkLog>()).OrderByDescending(x => x.Date);
            if (!IncludeLogsAt0) {
                logs = logs.Where(x => x.SmsSent > 0);
            }

            Traces = logs;
        }

        public async Task CleanTraces() {
            await DbAccessor.Current.DeleteAllAsync<SmsBulkLog>();
            await DbAccessor.Current.DeleteAllAsync<SmsLogItem>();
            // Reads the table back after deleting instead of assigning an empty sequence, so
            // Traces shows whatever the store returns.
            IReadOnlyList<SmsBulkLog> logs = await DbAccessor.Current.GetAllAsync<SmsBulkLog>();
            Traces = logs.OrderByDescending(x => x.Date);
        }
    }
}
