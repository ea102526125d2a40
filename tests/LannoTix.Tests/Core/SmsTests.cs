/*
 * Drives the SMS summaries view model against CoreRun's server. It loads a day's appointments,
 * sends to the selected rows, and checks the local logs and the trace uploaded to the server, then
 * reloads both online and offline.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using LannoTix.DataAccessLayer;
using LannoTix.Models.Api;
using LannoTix.Models.Db;
using LannoTix.Services;
using LannoTix.ViewModels.Sms;
using Mobile.Core.Models.Api;
using Newtonsoft.Json.Linq;
using Plugin.Connectivity;
using Xunit;

namespace LannoTix.Tests.Core
{
    public class SmsTests
    {
        [Fact]
        public async Task SummariesLoadThenSendAllLogsSendsAndUploadsTheSelectedRowsWithAMobile()
        {
            var day = new DateTime(2030, 1, 8, 9, 0, 0);
            await using CoreRun run = await CoreRun.Start(store =>
            {
                // Patient 3 has only a landline, so it is not selected by default and is skipped
                // even when selected.
                store["patients"] = new JArray(CoreRun.Patient(1, "06 12 34 56 78"), CoreRun.Patient(2, "06 22 22 22 22"), CoreRun.Patient(3, "01 23 45 67 89"), CoreRun.Patient(4, "06 44 44 44 44"));
                // Appointments start at 10:00, 11:00, 12:00 and 13:00 on the same day.
                store["appointments"] = new JArray(Enumerable.Range(1, 4).Select(i => CoreRun.Appointment(i, i, day.AddHours(i))));
            });
            // One-second delay between sends, checked below with 0.1 s of slack.
            Models.Local.UserSettings.Current.DelayBetweenSms = 1;
            var vm = new SmsSummariesViewModel { Date = day.Date };
            vm.SelectedCriteria = vm.Criteria.Single(x => x.Key == AppointmentSummaryCriteria.StartThatDay);
            await vm.Initialize();

            Assert.False(vm.IsRefreshing);
            Assert.Equal(new[] { 1, 2, 3, 4 }, vm.Items.Select(x => x.Info.PatientId).OrderBy(x => x));
            Assert.Equal("p1", vm.SelectedPhysician.Key);
            Assert.Equal(new[] { true, true, false, true }, vm.Items.OrderBy(x => x.Info.PatientId).Select(x => x.IsSelected));
            vm.Items.Single(x => x.Info.PatientId == 2).IsSelected = false;
            // Deselecting 2 and selecting 3 leaves 1 and 4 as the only rows that are both selected
            // and have a mobile.
            vm.Items.Single(x => x.Info.PatientId == 3).IsSelected = true;
            // %%d becomes the appointment's weekday, date and time, and %%p the physician's name.
            vm.Text = "Rdv le %%d avec %%p";
            await vm.SendAll();

            Assert.Equal(new[] { "0612345678", "0644444444" }, run.Sent.Select(x => x.Phone).OrderBy(x => x));
            Assert.Contains(run.Sent, x => x.Text == "Rdv le mardi 8 janvier à 10:00 avec Dr Martin");
            // The two sends are at least the delay apart.
            Assert.True(run.Sent.Max(x => x.At) - run.Sent.Min(x => x.At) >= TimeSpan.FromSeconds(0.9));
            SmsBulkLog log = (await DbAccessor.Current.GetAllAsync<SmsBulkLog>()).Single();
            // The batch produces one manual bulk log, marked as uploaded.
            Assert.Equal((2, SmsType.Summary, true, true, "p1"), (log.SmsSent, log.Type, log.IsManual, log.IsUploaded, log.PhysicianId));
            Assert.All(await DbAccessor.Current.GetAllAsync<SmsLogItem>(), x => Assert.Equal((log.Id, SmsType.Summary), (x.BulkLogId.Value, x.SmsType)));
            // The server store holds one trace with both sent items.
            Assert.Equal(2, run.Store()["smsTraces"].Single()["Items"].Count());

            await vm.Initialize();
            // After a reload, only the two sent rows show as sent with a date.
            Assert.Equal(new[] { 1, 4 }, vm.Items.Where(x => x.IsSent && x.SentDate != null).Select(x => x.Info.PatientId).OrderBy(x => x));

            ConnectivityImplementation.Connected = false;
            await vm.Initialize();
            // Offline, loading leaves Items null and shows an error, and SendAll then sends
            // nothing more.
            Assert.Equal((false, null, MessageType.Error), (vm.IsRefreshing, vm.Items, vm.MessageBox.MessageType));
            await vm.SendAll();
            Assert.Equal(2, run.Sent.Count);
        }
    }
}
