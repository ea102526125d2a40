using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using LannoTix.DataAccessLayer;
using LannoTix.Interfaces;
using LannoTix.Models;
using LannoTix.Models.Api;
using LannoTix.Models.Db;
using LannoTix.Models.Enums;
using LannoTix.Models.Local;
using LannoTix.ViewModels.Parameters;
using Mobile.Core.Extensions;
using Mobile.Core.Helpers;
using Newtonsoft.Json;

namespace LannoTix.Services
{
    /// <summary>
    /// Sends SMS through the head's IDeviceSmsService, and the automatic appointment reminders.
    /// </summary>
    public static class SmsService
    {
        private static readonly CultureInfo French = new CultureInfo("fr-FR");

        private static IDeviceSmsService Device => MobileUnity.Resolve<IDeviceSmsService>();

        /// <summary>
        /// A device that cannot send is let through without asking, so the caller can say so.
        /// </summary>
        public static async Task<bool> AskPermissions()
        {
            return !CanSendSms() || await Device.RequestSmsPermission();
        }

        public static bool CanSendSms()
        {
            return Device?.CanSendSms() == true;
        }

        /// <summary>
        /// Without a SIM number, through the SIM chosen in the SMS settings.
        /// </summary>
        public static void SendSms(string phone, string text, int sim = 0)
        {
            Device.SendSms(phone, text, sim > 0 ? sim : UserSettings.Current.SelectedSim);
        }

        /// <summary>
        /// %%d becomes the appointments' dates ("lundi 6 mai à 14:30, ..."), %%p the physician's
        /// name and %%c the office's, both from the first appointment.
        /// </summary>
        public static string FormatSmsText(IEnumerable<Appointment> appointments, string text)
        {
            List<Appointment> ordered = appointments.OrderBy(x => x.StartDateTime).ToList();
            string dates = string.Join(", ", ordered.Select(x => x.StartDateTime.ToString("dddd d MMMM 'à' H:mm", French)));
            return text.Replace("%%d", dates)
                       .Replace("%%p", ordered.FirstOrDefault()?.PhysicianName ?? string.Empty)
                       .Replace("%%c", ordered.FirstOrDefault()?.OfficeName ?? string.Empty);
        }

        /// <summary>
        /// The number a text goes to: only a mobile can receive it.
        /// </summary>
        public static string MobilePhone(IEnumerable<PhoneNumber> phoneNumbers)
        {
            return phoneNumbers?.FirstOrDefault(x => x.PhoneNumberType == PhoneNumberType.Mobile)?.Phone;
        }

        /// <summary>
        /// Morning reminders are for the same day's appointments, afternoon ones for the next day's.
        /// </summary>
        private static DateTime ReminderDay(MobileSmsTrigger trigger)
        {
            return trigger == MobileSmsTrigger.Morning ? DateTime.Today : DateTime.Today.AddDays(1);
        }

        /// <summary>
        /// The reminder day's appointments from the locally stored data, by patient: confirmed
        /// ones, plus those to confirm when the settings say so, without home visits when excluded.
        /// A patient already reminded today is left out, so later runs the same day send nothing twice.
        /// Without office reminders, only the signed-in physician's appointments are reminded.
        /// </summary>
        public static async Task<List<PatientAppointmentSummary>> AppointmentsToRemindFromService()
        {
            UserSettings settings = UserSettings.Current;
            DateTime day = ReminderDay(settings.MobileSmsTrigger);
            List<int> reminded = (await DbAccessor.Current.GetAllAsync<SmsLogItem>()).Where(x => x.SmsType == SmsType.Reminder && x.Date >= DateTime.Today).Select(x => x.PatientId).ToList();
            Dictionary<int, Patient> patients = (await DbAccessor.Current.GetAllAsync<Patient>()).ToDictionary(x => x.Id);
            return (await DbAccessor.Current.GetAllAsync<Appointment>()).Where(x => x.StartDateTime.Date == day && !(settings.ExcludeHome && x.IsAtHome) && (settings.SendOfficeReminder || x.PhysicianId == settings.OfficePhysicians?.Current?.Id))
                               .Where(x => x.Status == AppointmentStatus.Confirmed || (settings.SendSmsForNotConfirmed && x.Status == AppointmentStatus.ToBeConfirmed))
                               .Where(x => !reminded.Contains(x.PatientId) && patients.ContainsKey(x.PatientId))
                               .GroupBy(x => x.PatientId)
                               .Select(x => new PatientAppointmentSummary { PatientId = x.Key, Patient = patients[x.Key], Appointments = x.ToList() })
                               .ToList();
        }

        /// <summary>
        /// The bulk log (stored even when nobody is texted) first, then one SMS per patient with a
        /// mobile, DelayBetweenSms apart, each logged. An automatic pass split by the settings sends
        /// SmsBulkLength of them; the next pass sends the others. Office reminders go through the SIM
        /// ticked for their physician, others through the selected one.
        /// </summary>
        public static async Task<SmsBulkLog> SendBulkSmsReminder(List<PatientAppointmentSummary> summaries, bool isForOffice, bool isManual, MobileSmsTrigger trigger)
        {
            UserSettings settings = UserSettings.Current;
            string text = settings.IsCustomSmsReminderText && !string.IsNullOrEmpty(settings.CustomSmsReminderText) ? settings.CustomSmsReminderText : AppConfig.ReminderSmsText;
            List<PatientAppointmentSummary> recipients = summaries.Where(x => MobilePhone(x.Patient.PhoneNumbers) != null).Take(!isManual && settings.SplitSmsBulk ? settings.SmsBulkLength : int.MaxValue).ToList();
            List<SimMappingItem> sims = JsonConvert.DeserializeObject<List<SimMappingItem>>(settings.SimMappingJson ?? "[]");
            var smsBulkLog = new SmsBulkLog
            {
                AppointmentCount = summaries.Sum(x => x.Appointments.Count),
                SmsSent = recipients.Count,
                Date = DateTime.Now.ToUnspecified(),
                CalendarDate = ReminderDay(trigger),
                IsForOffice = isForOffice,
                IsManual = isManual,
                Type = SmsType.Reminder,
                PhysicianId = isForOffice ? null : settings.OfficePhysicians?.Current?.Id,
                PhysicianName = isForOffice ? null : settings.OfficePhysicians?.Current?.Name,
                Text = text
            };
            await SendBulk(smsBulkLog, recipients.Select(x =>
            {
                SimMappingItem sim = isForOffice ? sims.FirstOrDefault(s => s.PhysicianId == x.Appointments[0].PhysicianId) : null;
                return (x.PatientId, MobilePhone(x.Patient.PhoneNumbers).ToPhone(), ReminderText(x, text), x.Appointments[0].PhysicianName, sim?.Sim1 != sim?.Sim2 ? (sim.Sim1 ? 1 : 2) : 0);
            }).ToList());
            return smsBulkLog;
        }

        /// <summary>
        /// With morphing the default text names the patient and ends with the tail text; otherwise an
        /// appointment with a bill reminder takes the billing text when one is set.
        /// </summary>
        private static string ReminderText(PatientAppointmentSummary summary, string text)
        {
            UserSettings settings = UserSettings.Current;
            if (settings.UseMorphing)
            {
                return (FormatSmsText(summary.Appointments, AppConfig.ReminderSmsText.Replace("Bonjour,", $"Bonjour {summary.Patient.FirstName},")) + " " + settings.MorphingTailText).TrimEnd();
            }

            bool bill = settings.IsCustomSmsBillReminderProposalText && !string.IsNullOrEmpty(settings.CustomSmsBillReminderText) && summary.Appointments.Any(x => x.BillReminder);
            return FormatSmsText(summary.Appointments, bill ? settings.CustomSmsBillReminderText : text);
        }

        /// <summary>
        /// The one send loop of the bulk sends: the bulk log, then each message DelayBetweenSms apart,
        /// logged under it; sent is told each message's index once it has gone.
        /// </summary>
        public static async Task SendBulk(SmsBulkLog smsBulkLog, List<(int PatientId, string Phone, string Text, string PhysicianName, int Sim)> messages, Action<int> sent = null)
        {
            await SmsLogRepository.Add(smsBulkLog);
            int delayMs = UserSettings.Current.DelayBetweenSms >= 0 ? UserSettings.Current.DelayBetweenSms * 1000 : 1000;
            for (int i = 0; i < messages.Count; i++)
            {
                SendSms(messages[i].Phone, messages[i].Text, messages[i].Sim);
                await SmsLogRepository.Add(new SmsLogItem(DateTime.Now, smsBulkLog, messages[i].PatientId, messages[i].Phone, messages[i].PhysicianName) { SmsType = smsBulkLog.Type, IsSuccess = true });
                sent?.Invoke(i);
                if (i < messages.Count - 1)
                {
                    await Task.Delay(delayMs);
                }
            }
        }
    }
}
