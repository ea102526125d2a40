using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LannoTix.DataAccessLayer;
using LannoTix.Interfaces;
using LannoTix.Models.Api;
using LannoTix.Models.Db;
using LannoTix.Services;
using Mobile.Core.Helpers;
using Mobile.Core.Models.Api;

namespace LannoTix.ViewModels.Reminders {
    /// <summary>
    /// The reminders the automatic pass would send now, and that same pass run by hand.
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

        public async Task Initialize() {
            Appointments = await SmsService.AppointmentsToRemindFromService();
        }

        /// <summary>
        /// A head with a background service (ISmsService) runs its whole pass; otherwise the
        /// reminders are sent here, marked manual. Either way the result is read from the reminder
        /// logs stored since the start, and patients reminded today are not reminded again.
        /// </summary>
        public async Task Send() {
            if (IsRunning) {
                return;
            }

            IsRunning = true;
            try {
                DateTime start = DateTime.Now;
                ISmsService smsService = MobileUnity.Resolve<ISmsService>();
                if (smsService != null) {
                    await smsService.LaunchSms();
                } else if (SmsService.CanSendSms() && await SmsService.AskPermissions()) {
                    await SmsTraceService.Send(await SmsService.SendBulkSmsReminder(await SmsService.AppointmentsToRemindFromService(), UserSettings.SendOfficeReminder, true, UserSettings.MobileSmsTrigger));
                } else {
                    MessageBox.SetMessage(MessageType.Warning, "Cet appareil ne semble pas pouvoir envoyer de SMS.");
                    return;
                }

                int sent = (await DbAccessor.Current.GetAllAsync<SmsBulkLog>()).Where(x => x.Type == SmsType.Reminder && x.Date >= start).Sum(x => x.SmsSent);
                FeedBack = sent == 1 ? "Un rappel SMS envoyé." : $"{sent} rappels SMS envoyés";
                await Initialize();
            } finally {
                IsRunning = false;
            }
        }
    }
}
