/*
 * Lists patients with appointment summaries fetched from a web service for a chosen criterion and
 * physician, and sends each selected patient an SMS built from one shared message text. The
 * constructor fills the physician and criteria pickers from saved user settings, and every later
 * picker or text change is saved right away. Refresh runs on a background task, fetches the
 * summaries, may replace the physician list with the one the server returns, and merges earlier
 * send dates from the SMS log. SendAll runs one batch at a time under a semaphore: it writes one
 * bulk log record, sends the messages one by one with a configurable pause, logs each one through
 * SendSms, and finally passes the bulk record to the trace service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Mobile.Core.Extensions;
using Mobile.Core.Helpers;
using Mobile.Core.Models;
using Mobile.Core.Models.Api;
using LannoTix.Interfaces.WebServices;
using LannoTix.Models.Api;
using LannoTix.Models.Db;
using LannoTix.Services;
using LannoTix.ViewModels.Appointments;
using Xamarin.Forms;

namespace LannoTix.ViewModels.Sms {
    public class SmsSummariesViewModel : SmsSelectionViewModel<PatientAppointmentSummary> {
        private PickerItem<AppointmentSummaryCriteria> _selectedCriteria;
        private PickerItem<string> _selectedPhysician;
        private List<PickerItem<AppointmentSummaryCriteria>> _criteria;

        public List<PickerItem<AppointmentSummaryCriteria>> Criteria {
            get => _criteria;
            set {
                if (Equals(Criteria, value)) {
                    return;
                }

                _criteria = value;
                RaisePropertyChanged();
            }
        }

        public PickerItem<AppointmentSummaryCriteria> SelectedCriteria {
            get => _selectedCriteria;
            set {
                if (Equals(SelectedCriteria, value)) {
                    return;
                }

                _selectedCriteria = value;
                // True only for the two fixed-date criteria; a null selection gives false because
                // null?.Key never equals an enum value.
                ShowDates = value?.Key == AppointmentSummaryCriteria.BookedThatDay || value?.Key == AppointmentSummaryCriteria.StartThatDay;
                // Saved only when non-null, so clearing the picker keeps the last saved criterion.
                if (value != null) {
                    UserSettings.AppointmentSummaryCriteria = value.Key;
                    UserSettings.Save();
                }

                RaisePropertyChanged();
            }
        }

        public PickerItem<string> SelectedPhysician {
            get => _selectedPhysician;
            set {
                if (Equals(SelectedPhysician, value)) {
                    return;
                }

                _selectedPhysician = value;
                // Same rule as the criterion: a null selection leaves the saved physician key
                // unchanged.
                if (value != null) {
                    UserSettings.AppointmentSummaryPhysician = value.Key;
                    UserSettings.Save();
                }

                RaisePropertyChanged();
            }
        }

        private bool _showDates;

        public bool ShowDates {
            get => _showDates;
            set {
                if (_showDates == value) {
                    return;
                }

                _showDates = value;

                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Initial count 1 lets one SendAll batch run at a time; a second call waits for the first
        /// to release rather than being turned away.
        /// </summary>
        private readonly SemaphoreSlim _semaphore = new SemaphoreSlim(initialCount: 1);

        public SmsSummariesViewModel() {
            OfficePhysicians officePhysicians = UserSettings.OfficePhysicians;
            // Saved physicians may be null, in which case SetPhyscians falls back to the two
            // default entries.
            SetPhyscians(officePhysicians?.Physicians);
            Criteria = new List<PickerItem<AppointmentSummaryCriteria>>() {
                              new PickerItem<AppointmentSummaryCriteria>(AppointmentSummaryCriteria.Last, "Derniers patients mis à jour"),
                              new PickerItem<AppointmentSummaryCriteria>(AppointmentSummaryCriteria.BookedThatDay, "Patient mis à jour date fixe"),
                              new PickerItem<AppointmentSummaryCriteria>(AppointmentSummaryCriteria.StartThatDay, "Patient avec un rdv date fixe"),
                              new PickerItem<AppointmentSummaryCriteria>(AppointmentSummaryCriteria.WithAppointmentThisWeek, "Patient avec un rdv cette semaine"),
                              new PickerItem<AppointmentSummaryCriteria>(AppointmentSummaryCriteria.WithAppointmentNextWeek, "Patient avec un rdv la semaine prochaine"),
                          };
            // Restores the saved criterion, or the first entry (Last) if the saved key is not in
            // the list; the setter then writes that choice back to settings.
            SelectedCriteria = Criteria.FirstOrDefault(x => x.Key == UserSettings.AppointmentSummaryCriteria) ?? Criteria.FirstOrDefault();
            RefreshCommand = new Command(async () => await Refresh(force: true));
        }

        /// <summary>
        /// Builds picker entries from a physician list and swaps them in only when the key set
        /// changes, then restores the selection from the saved physician key.
        /// </summary>
        private void SetPhyscians(IEnumerable<OfficePhysician> physicians) {
            List<PickerItem<string>> newPhysicians;
            // Without a list, offers a null-key entry and the "-1" entry; SendAll treats "-1" as
            // an office-wide send.
            if (physicians == null) {
                newPhysicians = new List<PickerItem<string>>() {
                                        new PickerItem<string>(null, "Praticien courant"),
                                        new PickerItem<string>("-1", "Cabinet"),
                                    };
            } else {
                // Only physicians with reader access become entries, and the office entry is
                // always appended last.
                newPhysicians = physicians.Where(x => x.HasReaderAccess)
                                          .Select(x => new PickerItem<string>(x.Id, x.Name))
                                          .ToList();
                newPhysicians.Add(new PickerItem<string>("-1", "Cabinet"));
            }

            PickerItem<string> defaultItem;
            if (Physicians == null) {
                Physicians = newPhysicians;
            } else {
                List<string> keys = Physicians.Select(x => x.Key)
                                              .ToList();
                List<string> newKeys = newPhysicians.Select(x => x.Key)
                                                    .ToList();
                // Matching keys end the method here, so the current selection is also left alone.
                if (keys.HasSameElements(newKeys)) {
                    return;
                }

                // The saved list keeps only reader-access physicians and carries over the
                // previously stored Current value.
                UserSettings.OfficePhysicians = new OfficePhysicians() {
                                                                            Physicians = physicians?.Where(x => x.HasReaderAccess).ToList(),
                                                                            Current = UserSettings.OfficePhysicians?.Current
                                                                        };
                UserSettings.Save();
                Physicians = newPhysicians;
            }

            // Prefers the saved physician key, otherwise the first entry; for example a saved "-1"
            // reselects the office entry after the list is rebuilt.
            defaultItem = Physicians.FirstOrDefault(x => x.Key == UserSettings.AppointmentSummaryPhysician) ?? Physicians.FirstOrDefault();
            if (SelectedPhysician == null) {
                SelectedPhysician = defaultItem;
            } else {
                // When the key is unchanged the existing item is kept, which avoids a redundant
                // save and change notification.
                if (defaultItem?.Key == SelectedPhysician?.Key) {
                    return;
                }

                SelectedPhysician = defaultItem;
            }
        }

        /// <summary>
        /// Text lives in UserSettings and is saved on every change; the ordinal comparison means a
        /// case-only edit still counts as a change.
        /// </summary>
        public string Text {
            get => UserSettings.LastMessageSmsSummary;
            set {
                if (string.Equals(Text, value, StringComparison.Ordinal)) {
                    return;
                }

                UserSettings.LastMessageSmsSummary = value;
                UserSettings.Save();
                RaisePropertyChanged();
            }
        }

        public async Task Initialize() {
            // Set before Refresh starts so the indicator shows at once; every path through Refresh
            // sets it back to false.
            IsRefreshing = true;
            await Refresh(false);
        }

        private async Task Refresh(bool force) {
            // Runs on a thread-pool thread, so Items, IsRefreshing and the physician pickers are
            // assigned off the UI thread.
            await Task.Run(async () => {
                               // The offline path sits outside the try, so it clears Items and
                               // resets IsRefreshing itself.
                               if (!IsConnected) {
                                   MessageBox.SetMessage(MessageType.Error, "Veuillez vous connecter à internet.");
                                   Items = null;
                                   IsRefreshing = false;
                                   return;
                               }

                               try {
                                   IAppointmentWebService appointmentWebService = MobileUnity.Resolve<IAppointmentWebService>();
                                   // Falls back to BookedThatDay when no criterion is selected and
                                   // sends a null physician key when none is selected.
                                   AppointmentsSummaries appointmentsSummaries = await appointmentWebService.SmsSummary(Date, SelectedPhysician?.Key, SelectedCriteria?.Key ?? AppointmentSummaryCriteria.BookedThatDay);
                                   // On a failed call Items keeps its previous contents; the
                                   // finally block still ends the refresh.
                                   if (!appointmentWebService.IsSuccess) {
                                       return;
                                   }

                                   List<SelectionViewModel<PatientAppointmentSummary>> summaries = appointmentsSummaries.Summaries
                                                                                                                        .Select(x => new SelectionViewModel<PatientAppointmentSummary>(x))
                                                                                                                        .ToList();
                                   summaries.ForEach(x => x.SetPhoneNumber(x.Info.Patient.PhoneNumbers));
                                   // The server's physician list may rebuild the picker and change
                                   // SelectedPhysician, which also updates the saved setting.
                                   SetPhyscians(appointmentsSummaries.Physicians);
                                   int[] ids = summaries.Select(x => x.Info.PatientId).ToArray();
                                   // Fetches summary-type log items for the listed patient ids and
                                   // hands them to ConsolidateSentDate, which pairs them with rows
                                   // by PatientId.
                                   IEnumerable<SmsLogItem> smsLogItems = await SmsLogRepository.SmsLogItems(ids, SmsType.Summary);
                                   ConsolidateSentDate(summaries, (x, item) => x.PatientId == item.Info.PatientId, smsLogItems);
                                   Items = summaries;
                               } finally {
                                   IsRefreshing = false;
                               }
                           });
        }

        public async Task SendAll() {
            // The permission prompt comes before the semaphore, so a refusal returns without
            // waiting and without touching IsRunning.
            if (!await SmsService.AskPermissions()) {
                return;
            }

            FeedBack = string.Empty;
            await _semaphore.WaitAsync();

            try {
                IsRunning = true;
                // These early returns still pass through finally, which resets IsRunning and
                // releases the semaphore.
                if (!SmsService.CanSendSms()) {
                    MessageBox.SetMessage(MessageType.Warning, "Cet appareil ne semble pas pouvoir envoyer de SMS.");
                    return;
                }

                if (string.IsNullOrEmpty(Text)) {
                    MessageBox.SetMessage(MessageType.Error, "Veuillez saisir un message à envoyer.");
                    return;
                }

                FeedBack = "Envoi en cours";
                // Only rows that are selected and have a phone are sent; when Items is null the
                // list is empty and a bulk record with zero counts is still written.
                List<SelectionViewModel<PatientAppointmentSummary>> patientAppointmentSummaries = (Items ?? new List<SelectionViewModel<PatientAppointmentSummary>>()).Where(x => x.IsSelected && x.HasPhone)
                                                                                                        .ToList();
                // The "-1" office key clears both the physician name and id on the log record and
                // on each message.
                bool isForOffice = SelectedPhysician?.Key == "-1";
                string physicianName = isForOffice ? null : SelectedPhysician?.DisplayValue;
                // SmsSent is set to the planned count before any message goes out.
                SmsBulkLog smsBulkLog = new SmsBulkLog() {
                                                             AppointmentCount = patientAppointmentSummaries.Count,
                                                             SmsSent = patientAppointmentSummaries.Count,
                                                             Date = DateTime.Now.ToUnspecified(),
                                                             IsForOffice = isForOffice,
                                                             Type = SmsType.Summary,
                                                             CalendarDate = Date,
                                                             IsManual = true,
                                                             PhysicianName = physicianName,
                                                             PhysicianId = isForOffice ? null : SelectedPhysician?.Key,
                                                             Text = Text
                                                         };
                await SmsLogRepository.Add(smsBulkLog);
                // DelayBetweenSms is in seconds: 3 gives 3000 ms, 0 gives no pause, and any
                // negative value falls back to 1000 ms.
                int delayMs = UserSettings.DelayBetweenSms >= 0 ? UserSettings.DelayBetweenSms * 1000 : 1000;
                for (int i = 0; i < patientAppointmentSummaries.Count; i++) {
                    SelectionViewModel<PatientAppointmentSummary> selectionViewModel = patientAppointmentSummaries[i];
                    await SendSms(selectionViewModel, physicianName, smsBulkLog);
                    FeedBack = $"Envoi en cours : {i + 1}/{patientAppointmentSummaries.Count}\nNe quittez pas l'application.";
                    // No pause after the last message, so n messages wait n-1 times.
                    if (i < patientAppointmentSummaries.Count - 1) {
                        await Task.Delay(delayMs);
                    }
                }

                FeedBack = "Messages envoyés";
                // The delay starts before the trace upload, so "Messages envoyés" stays shown for
                // at least about one second even if Send returns sooner.
                Task waitTask = Task.Delay(1000);
                await SmsTraceService.Send(smsBulkLog);
                await waitTask;
            } finally {
                IsRunning = false;
                _semaphore.Release();
            }
        }

        /// <summary>
        /// Formats the shared Text with the patient's appointments, sends it, marks the row as
        /// sent, and stores a log item flagged as successful that is given the bulk record, or null
        /// when none is passed.
        /// </summary>
        public async Task SendSms(SelectionViewModel<PatientAppointmentSummary> selectionViewModel, string physicianName, SmsBulkLog smsBulkLog = null) {
            string phone = selectionViewModel.ReminderPhone.ToPhone();
            string text = SmsService.FormatSmsText(selectionViewModel.Info.Appointments, Text);
            SmsService.SendSms(phone, text);
            selectionViewModel.IsSent = true;
            selectionViewModel.SentDate = DateTime.Now;
            SmsLogItem smsLogItem = new SmsLogItem(DateTime.Now, smsBulkLog, selectionViewModel.Info.PatientId, phone, physicianName) {
                                                                                                                                           SmsType = SmsType.Summary,
                                                                                                                                           IsSuccess = true
                                                                                                                                       };
            await SmsLogRepository.Add(smsLogItem);
        }
    }
}
