/*
 * Runs a full sync against a store seeded through CoreRun, then checks which appointments
 * SmsService picks for reminders, before and after office reminders are switched on. Remind both
 * selects and sends, so run.Sent collects the phones from both passes. The final checks read
 * run.Sent, while each Remind call returns what was due.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using LannoTix.DataAccessLayer;
using LannoTix.Models.Db;
using LannoTix.Models.Enums;
using LannoTix.Services;
using LannoTix.ViewModels;
using Newtonsoft.Json.Linq;
using Xunit;

namespace LannoTix.Tests.Core
{
    public class SyncTests
    {
        [Fact]
        public async Task SyncStoresTheUsersDataAndTheOfficesRemindersGoToThoseDueWithAMobile()
        {
            // Every reminder is set at 10:00 tomorrow, so appointment 4 (two days later) serves as
            // the not-due case and appointment 5 as another physician's.
            DateTime tomorrow = DateTime.Today.AddDays(1).AddHours(10);
            await using CoreRun run = await CoreRun.Start(store =>
            {
                store["patients"] = new JArray(CoreRun.Patient(1, "06 11 11 11 11"), CoreRun.Patient(2, "06 22 22 22 22"), CoreRun.Patient(3, "01 33 33 33 33"));
                store["appointments"] = new JArray(CoreRun.Appointment(1, 1, tomorrow), CoreRun.Appointment(2, 2, tomorrow, "ToBeConfirmed"), CoreRun.Appointment(3, 3, tomorrow),
                                                   CoreRun.Appointment(4, 1, tomorrow.AddDays(2)), CoreRun.Appointment(5, 2, tomorrow.AddHours(1), physicianId: "p2"));
            });
            var sync = new SynchronizationViewModel(true);
            await sync.RefreshAll();
            Assert.Equal(3, (await DbAccessor.Current.GetAllAsync<Patient>()).Count);
            // Appointment 5 carries physicianId "p2", and the user's own sync is expected to store
            // only 1 to 4.
            Assert.Equal(new[] { 1, 2, 3, 4 }, (await DbAccessor.Current.GetAllAsync<Appointment>()).Select(x => x.Id));

            // Patient 2 is left out because its appointment is ToBeConfirmed, and appointment 4 is
            // not for tomorrow.
            Assert.Equal(new[] { 1, 3 }, await Remind());
            Models.Local.UserSettings.Current.SendOfficeReminder = true;
            await sync.RefreshOffice();
            // Patient 2 is due now through appointment 5, which RefreshOffice brought in, since
            // appointment 2 is still ToBeConfirmed. Patient 1 no longer shows after its first
            // send.
            Assert.Equal(new[] { 2, 3 }, await Remind());

            // Patient 3 is due in both passes, yet its 01 number is never sent to. Numbers leave
            // with their spaces removed.
            Assert.Equal(new[] { "0611111111", "0622222222" }, run.Sent.Select(x => x.Phone));
            Assert.Equal($"Bonjour, c'est votre kiné. Pour rappel, vous avez rendez-vous le {tomorrow.ToString("dddd d MMMM 'à' H:mm", new System.Globalization.CultureInfo("fr-FR"))}. Bonne journée!", run.Sent[0].Text);
        }

        /// <summary>
        /// Returns the sorted patient ids of what was due, not of what was sent, and sends with the
        /// Afternoon trigger and both flags false.
        /// </summary>
        private static async Task<int[]> Remind()
        {
            var due = await SmsService.AppointmentsToRemindFromService();
            await SmsService.SendBulkSmsReminder(due, false, false, MobileSmsTrigger.Afternoon);
            return due.Select(x => x.PatientId).OrderBy(x => x).ToArray();
        }
    }
}
