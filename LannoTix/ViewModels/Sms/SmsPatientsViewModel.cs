/*
 * Builds a selectable list of local patients, each carrying the day's booked appointments, and
 * sends them one free-text SMS. Initialize fills and publishes Items, marking rows already
 * messaged through the SMS log. SendAll sends Text to the selected rows that have a phone and then
 * uploads a single bulk log. IsRunning stops sends from overlapping.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LannoTix.DataAccessLayer;
using LannoTix.Models;
using LannoTix.Models.Api;
using LannoTix.Models.Db;
using LannoTix.Services;
using LannoTix.ViewModels.Appointments;
using Mobile.Core.Extensions;
using Mobile.Core.Models.Api;
using Xamarin.Forms;

namespace LannoTix.ViewModels.Sms {
    /// <summary>
    /// One SMS to the patients of a day (ByDay) or to every patient (All), from the locally stored
    /// data; logged and traced like the summaries.
    /// </summary>
    public class SmsPatientsViewModel : SmsSelectionViewModel<PatientAppointmentSummary> {
        private readonly SmsType _type;
        private string _text;

        public SmsPatientsViewModel(SmsType type) {
            _type = type;
            RefreshCommand = new Command(async () => await Initialize());
        }

        public string Text {
            get => _text;
            set => Set(ref _text, value);
        }

        public async Task Initialize() {
            IsRefreshing = true;
            // The day's appointments also fill %%d for every patient who has one that day.
            List<Appointment> appointments = (await DbAccessor.Current.GetAllAsync<Appointment>()).Where(x => x.StartDateTime.Date == Date && x.Status != AppointmentStatus.Free && x.Status != AppointmentStatus.Cancelled).ToList();
            // Each summary holds only appointments on Date that are neither free nor cancelled.
            // With ByDay, a patient without one is dropped; with other types every patient stays,
            // sorted by full name.
            List<SelectionViewModel<PatientAppointmentSummary>> items = (await DbAccessor.Current.GetAllAsync<Patient>())
                .Select(x => new PatientAppointmentSummary { PatientId = x.Id, Patient = x, Appointments = appointments.Where(a => a.PatientId == x.Id).ToList() })
                .Where(x => _type != SmsType.ByDay || x.Appointments.Any())
                .OrderBy(x => x.Patient.FullName)
                .Select(x => new SelectionViewModel<PatientAppointmentSummary>(x))
                .ToList();
            items.ForEach(x => x.SetPhoneNumber(x.Info.Patient.PhoneNumbers));
            // The sent state comes from these patients' log entries for this SMS type, so rows
            // messaged earlier show as sent with the date of their latest entry.
            ConsolidateSentDate(items, (x, item) => x.PatientId == item.Info.PatientId, await SmsLogRepository.SmsLogItems(items.Select(x => x.Info.PatientId).ToArray(), _type));
            Items = items;
            IsRefreshing = false;
        }

        /// <summary>
        /// The selected rows with a mobile, DelayBetweenSms apart, under one bulk log sent to the
        /// server at the end.
        /// </summary>
        public async Task SendAll() {
            // Permission is asked before the capability check, and a denied permission returns
            // silently, with no message.
            if (IsRunning || !await SmsService.AskPermissions()) {
                return;
            }

            if (!SmsService.CanSendSms()) {
                MessageBox.SetMessage(MessageType.Warning, "Cet appareil ne semble pas pouvoir envoyer de SMS.");
                return;
            }

            if (string.IsNullOrEmpty(Text)) {
                MessageBox.SetMessage(MessageType.Error, "Veuillez saisir un message à envoyer.");
                return;
            }

            IsRunning = true;
            try {
                List<SelectionViewModel<PatientAppointmentSummary>> rows = (Items ?? new List<SelectionViewModel<PatientAppointmentSummary>>()).Where(x => x.IsSelected && x.HasPhone).ToList();
                // The log counts every chosen row before sending, so 3 selected rows with phones
                // give AppointmentCount 3 and SmsSent 3.
                var smsBulkLog = new SmsBulkLog { AppointmentCount = rows.Count, SmsSent = rows.Count, Date = DateTime.Now.ToUnspecified(), CalendarDate = Date, IsManual = true, Type = _type, Text = Text };
                // Each row gets Text formatted with its own appointments. The callback receives
                // the index into rows, marks that row sent and shows i + 1 over the total.
                await SmsService.SendBulk(smsBulkLog, rows.Select(x => (x.Info.PatientId, x.ReminderPhone.ToPhone(), SmsService.FormatSmsText(x.Info.Appointments, Text), (string)null, 0)).ToList(), i => {
                    rows[i].IsSent = true;
                    rows[i].SentDate = DateTime.Now;
                    FeedBack = $"Envoi en cours : {i + 1}/{rows.Count}\nNe quittez pas l'application.";
                });

                FeedBack = "Messages envoyés";
                // The trace is uploaded only after the whole batch. An exception from SendBulk
                // skips it, while finally still clears IsRunning.
                await SmsTraceService.Send(smsBulkLog);
            } finally {
                IsRunning = false;
            }
        }
    }
}
