using System.Collections.Generic;
using System.Threading.Tasks;
using LannoTix.Models.Api;
using LannoTix.Models.Db;
using LannoTix.Services;
using Mobile.Core.Models.Api;

namespace LannoTix.ViewModels.Reminders {
    /// <summary>
    /// The reminders the automatic pass would send now, and those reminders sent by hand.
    /// </summary>
    public class SendRemindersViewModel : ViewModelBase {
        private List<PatientAppointmentSummary> _appointments;
        private string _feedBack;

        public List<PatientAppointmentSummary> Appointments {
            get => _appointments;
            set => Set(ref _appointments, value);
        }

        public string FeedBack {
            get => _feedBack;
            set => Set(ref _feedBack, value);
        }

        /// <summary>
        /// Refreshed first as the automatic pass does; when the server can't be reached the stored data is listed.
        /// </summary>
        public async Task Initialize() {
            SynchronizationViewModel sync = new SynchronizationViewModel(false);
            await (UserSettings.SendOfficeReminder ? sync.RefreshOffice() : sync.RefreshAll());
            Appointments = await SmsService.AppointmentsToRemindFromService();
        }

        /// <summary>
        /// A manual send, whatever the automatic settings and hour: the due reminders go now, marked
        /// manual, and their trace is uploaded at once. Patients reminded today are not reminded again.
        /// </summary>
        public async Task Send() {
            if (IsRunning) {
                return;
            }

            IsRunning = true;
            try {
                if (!(SmsService.CanSendSms() && await SmsService.AskPermissions())) {
                    MessageBox.SetMessage(MessageType.Warning, "Cet appareil ne semble pas pouvoir envoyer de SMS.");
                    return;
                }

                SmsBulkLog log = await SmsService.SendBulkSmsReminder(await SmsService.AppointmentsToRemindFromService(), UserSettings.SendOfficeReminder, true, UserSettings.MobileSmsTrigger);
                await SmsTraceService.Send(log);
                FeedBack = log.SmsSent == 1 ? "Un rappel SMS envoyé." : $"{log.SmsSent} rappels SMS envoyés";
                Appointments = await SmsService.AppointmentsToRemindFromService();
            } finally {
                IsRunning = false;
            }
        }
    }
}
