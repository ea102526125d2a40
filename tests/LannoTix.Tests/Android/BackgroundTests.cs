/*
 * Tests for the Android SMS head's background work: alarm scheduling, the sync pass that sends
 * reminders, split bulks, morphing and bill texts, SIM choice, the send window, airplane mode, the
 * worker and the legacy service, sent-result toasts and push tokens. Most tests open a run with
 * Phone.Start at a given hour and morning or afternoon trigger, optionally filling the server
 * store through a callback on its JSON. They then drive the device through AndroidDevice
 * (broadcasts, alarms, grants, work) and check its outbox, toasts, notifications and the store.
 * The run is disposed asynchronously at the end of each test, and Dispose then calls Phone.Leave.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using AndroidStandIn;
using LannoTix.AndroidSMS.Dependencies;
using LannoTix.AndroidSMS.Services;
using LannoTix.AndroidSMS.Services.Receivers;
using LannoTix.Host;
using LannoTix.Interfaces.WebServices;
using LannoTix.Models.Enums;
using LannoTix.Models.Local;
using LannoTix.Tests.Core;
using LannoTix.ViewModels.Parameters;
using Mobile.Core.Helpers;
using Newtonsoft.Json.Linq;
using Xunit;
using Application = Android.App.Application;

namespace LannoTix.Tests.AndroidSms
{
    public sealed class BackgroundTests : IDisposable
    {
        /// <summary>
        /// xUnit builds one instance per test and disposes it afterwards, so Phone.Leave runs after
        /// every test, including failing ones, and no phone state leaks into the next test.
        /// </summary>
        public void Dispose() => Phone.Leave();

        [Fact]
        public async Task BootWithRememberedUserSchedulesAlarmsWorkerAndService()
        {
            await using var run = await Phone.Start(10, trigger: MobileSmsTrigger.Morning);
            await AndroidDevice.Broadcast(new Intent(Intent.ActionBootCompleted));
            // Started at 10:00 with the morning trigger, the boot sets day alarm 1001 for 08:00:02
            // tomorrow, since today's 08:00 has passed; the alarm's milliseconds are dropped
            // before comparing.
            Assert.Equal(DateTime.Today.AddDays(1).AddHours(8).AddSeconds(2), Phone.Alarm(1001).When.AddMilliseconds(-Phone.Alarm(1001).When.Millisecond));
            // Alarm 1002 is expected soon after boot, between 3 and 6 seconds from now.
            Assert.InRange((Phone.Alarm(1002).When - DateTime.Now).TotalSeconds, 3, 6);
            // Only the alarms whose operation starts a service are checked here, and together they
            // must carry exactly request codes 8, 14 and 19.
            Assert.Equal(new[] { 8, 14, 19 }, AndroidDevice.Alarms.Where(a => a.Operation.IsService).Select(a => a.Operation.RequestCode).OrderBy(x => x));
            Assert.Contains(nameof(BackgroundWorker), AndroidDevice.Work.Keys);
        }

        [Fact]
        public async Task AlarmsAreSetOncePerProcessAndAgainExactOnceExactAlarmsAreGranted()
        {
            await using var run = await Phone.Start(10, trigger: MobileSmsTrigger.Morning);
            SmsAlarmReceiver.Launch();
            // The first launch in a process sets two inexact alarms, because exact alarms are not
            // yet granted.
            Assert.Equal(2, AndroidDevice.Alarms.Count(a => !a.Exact));
            AndroidDevice.Alarms.Clear();
            SmsAlarmReceiver.Launch();
            // A second launch in the same process sets nothing, so clearing the list shows that no
            // duplicate alarm was set.
            Assert.Empty(AndroidDevice.Alarms);
            await AndroidDevice.Grant(Android.Manifest.Permission.ScheduleExactAlarm);
            // Granting ScheduleExactAlarm sets both alarms again, this time as exact, with 1001
            // still at 08:00.
            Assert.True(Phone.Alarm(1001).Exact && Phone.Alarm(1002).Exact && Phone.Alarm(1001).When.Hour == 8);
        }

        [Theory]
        [InlineData(5, MobileSmsTrigger.Afternoon)]
        [InlineData(10, MobileSmsTrigger.Morning)]
        [InlineData(22, MobileSmsTrigger.Afternoon)]
        public async Task DayAlarmSetsTheNextAlarmsThenRunsThePass(int hour, MobileSmsTrigger trigger)
        {
            await using var run = await Phone.Start(hour, trigger: trigger);
            SmsAlarmReceiver.Launch();
            await AndroidDevice.Fire(Phone.Alarm(1001));
            // The expected time of alarm 1002 depends on the start hour. At 10 it is one hour from
            // now. Otherwise it is 08:00 on day hour / 19: at 5 that gives 0, so today, and at 22
            // it gives 1, so tomorrow.
            var next = hour == 10 ? DateTime.Now.AddHours(1) : DateTime.Today.AddDays(hour / 19).AddHours(8);
            // The alarm is expected 20 seconds after that time, allowing 2 seconds either way.
            Assert.InRange((Phone.Alarm(1002).When - next.AddSeconds(20)).TotalSeconds, -2, 2);
            // After the alarm fires, 1001 moves to 08:00 for the morning trigger and to 16:00 for
            // the afternoon one.
            Assert.Equal(trigger == MobileSmsTrigger.Morning ? 8 : 16, Phone.Alarm(1001).When.Hour);
            Assert.Contains(GlobalSettings.Current.SyncTraces, t => t.Type == Models.Sync.SyncType.SmsBackground);
        }

        [Fact]
        public async Task PassInsideTheWindowSyncsUploadsAndSendsEachReminderOnce()
        {
            await using var run = await Phone.Start(17, s =>
            {
                Phone.Appointment(s, 1);
                // Versions 3 and 2 are published; the notice must name the highest, 1.3.
                s["versions"] = JArray.Parse("[{VersionCode:3,VersionName:'1.3'},{VersionCode:2,VersionName:'1.2'}]");
            });
            Assert.True(await SyncService.BackgroundTask());
            // The second pass must not resend: one SMS, one toast and one server trace in total
            // after two passes.
            Assert.True(await SyncService.BackgroundTask());
            Assert.Single(AndroidDevice.Outbox);
            Assert.Equal("SMS sent", AndroidDevice.Toasts.Single());
            Assert.Contains(AndroidDevice.Notifications.Values, n => n.Title == "Rappel SMS automatique" && n.Text == "Un rappel SMS envoyé.");
            Assert.Contains(AndroidDevice.Notifications.Values, n => n.Title == "Nouvelle version disponible!" && n.Text == "Version 1.3");
            Assert.Single(run.Store()["smsTraces"]);
        }

        [Fact]
        public async Task NoVersionNoticeWhileTheLatestPublishedIsTheInstalledOne()
        {
            // With code 1 as the only published version, no update notice may appear.
            await using var run = await Phone.Start(17, s => s["versions"] = JArray.Parse("[{VersionCode:1,VersionName:'1.0'}]"));
            Assert.True(await SyncService.BackgroundTask());
            Assert.DoesNotContain(AndroidDevice.Notifications.Values, n => n.Title == "Nouvelle version disponible!");
        }

        /// <summary>Four patients with a mobile, each with a confirmed appointment tomorrow at 10:00 (patient 2's with a bill reminder).</summary>
        private static void FourDue(JObject s)
        {
            s["patients"] = new JArray(Enumerable.Range(1, 4).Select(i => CoreRun.Patient(i, $"061111111{i}")));
            s["appointments"] = new JArray(Enumerable.Range(1, 4).Select(i => CoreRun.Appointment(i, i, DateTime.Today.AddDays(1).AddHours(10))));
            // Index 1 is patient 2's appointment, so the bill reminder falls on 0611111112, which
            // the bill test checks.
            s["appointments"][1]["BillReminder"] = true;
        }

        [Fact]
        public async Task SplitPassSendsSmsBulkLengthRemindersAndTheRestOnTheNextPass()
        {
            await using var run = await Phone.Start(17, FourDue);
            await LannoTix.Services.RepoService.Initialize();
            (UserSettings.Current.SplitSmsBulk, UserSettings.Current.SmsBulkLength) = (true, 2);
            await SyncService.BackgroundTask();
            // With bulk length 2, the first pass sends only two of the four reminders.
            Assert.Equal(2, AndroidDevice.Outbox.Count);
            await SyncService.BackgroundTask();
            // After the second pass all four numbers have received a reminder, so the rest went
            // out then.
            Assert.Equal(4, AndroidDevice.Outbox.Select(x => x.To).Distinct().Count());
        }

        [Fact]
        public async Task MorphingGivesEachPatientTheirOwnTextEndingWithTheTail()
        {
            await using var run = await Phone.Start(17, FourDue);
            await LannoTix.Services.RepoService.Initialize();
            (UserSettings.Current.UseMorphing, UserSettings.Current.MorphingTailText) = (true, "STOP au 36180");
            await SyncService.BackgroundTask();
            // Morphing must make the four texts all differ, while each still ends with the closing
            // phrase followed by the tail text.
            Assert.Equal(4, AndroidDevice.Outbox.Select(x => x.Text).Distinct().Count());
            Assert.All(AndroidDevice.Outbox, x => Assert.EndsWith("Bonne journée! STOP au 36180", x.Text));
        }

        [Fact]
        public async Task BillReminderAppointmentGetsTheBillingText()
        {
            await using var run = await Phone.Start(17, FourDue);
            await LannoTix.Services.RepoService.Initialize();
            (UserSettings.Current.IsCustomSmsBillReminderProposalText, UserSettings.Current.CustomSmsBillReminderText) = (true, "Facture avec %%p");
            await SyncService.BackgroundTask();
            // %%p in the custom bill text becomes the physician's name, and only patient 2's
            // appointment carries the bill reminder.
            Assert.Equal(new[] { "0611111112" }, AndroidDevice.Outbox.Where(x => x.Text == "Facture avec Dr Martin").Select(x => x.To));
        }

        [Fact]
        public async Task TwoSimPhoneOffersBothAndOfficeRemindersGoThroughTheirPhysiciansSimElseTheSelectedOne()
        {
            // Patient 2's appointment is moved to physician p2, so one reminder follows a
            // different physician's SIM mapping.
            await using var run = await Phone.Start(17, s => { FourDue(s); s["appointments"][1]["PhysicianId"] = "p2"; });
            await LannoTix.Services.RepoService.Initialize();
            AndroidDevice.Sims = 2;
            UserSettings.Current.SendOfficeReminder = true;
            UserSettings.Current.OfficePhysicians = await MobileUnity.Resolve<IAccountWebService>().SignIn(run.Username, "pw");
            var vm = new SmsParametersViewModel();
            await vm.Initialize();
            // With two SIMs the selection is shown, and the second entry is labelled "SIM 2".
            Assert.Equal((true, "SIM 2"), (vm.ShowSimSelection, vm.SimList[1].DisplayValue));
            vm.SelectedSim = vm.SimList[1];
            vm.SimMapping[1].Sim1 = false;
            vm.SaveSettings();
            await SyncService.BackgroundTask();
            // Sorted by number, patient 2's reminder (0611111112) goes out on SIM 2 and the three
            // others on SIM 1.
            Assert.Equal(new[] { 1, 2, 1, 1 }, AndroidDevice.Outbox.OrderBy(x => x.To).Select(x => x.Sim));
        }

        [Theory]
        [InlineData(MobileSmsTrigger.Afternoon, 15)]
        [InlineData(MobileSmsTrigger.Afternoon, 21)]
        [InlineData(MobileSmsTrigger.Morning, 7)]
        public async Task SmsWindowFollowsTheTrigger(MobileSmsTrigger trigger, int hour)
        {
            // Each case starts outside the window its trigger allows (afternoon at 15 and at 21,
            // morning at 7), so the pass sends nothing.
            await using var run = await Phone.Start(hour, s => Phone.Appointment(s, trigger == MobileSmsTrigger.Morning ? 0 : 1), trigger);
            await SyncService.BackgroundTask();
            Assert.Empty(AndroidDevice.Outbox);
        }

        [Theory]
        [InlineData(21, false, 1, "Le service SMS ne s'est pas enclenché à temps. Pas de SMS envoyé aujourd'hui.")]
        [InlineData(17, true, 2, "Désactivez le mode avion. Aucun SMS envoyé.")]
        public async Task NothingSentOutsideTheWindowOrInAirplaneModeShowsTheNotice(int hour, bool airplane, int notices, string notice)
        {
            await using var run = await Phone.Start(hour, s => Phone.Appointment(s, 1));
            AndroidDevice.AirplaneMode = airplane;
            // Two passes are run to count notices. Past the window (21:00) the notice is shown
            // once, while airplane mode gives one notice per pass.
            await SyncService.BackgroundTask();
            await SyncService.BackgroundTask();
            Assert.Empty(AndroidDevice.Outbox);
            Assert.Equal(notices, AndroidDevice.Notifications.Values.Count(n => n.Text == notice));
        }

        [Fact]
        public async Task WorkerAndLegacyServiceRunThePass()
        {
            await using var run = await Phone.Start(17, s => Phone.Appointment(s, 1));
            new ServiceManagerImplementation().StartBackgroundService();
            // The worker's run must return Success and send the one due reminder.
            Assert.Equal("Success", AndroidDevice.RunWork(nameof(BackgroundWorker)).ToString());
            Assert.Single(AndroidDevice.Outbox);
            var service = AndroidDevice.Alarms.First(a => a.Operation.IsService).Operation.Intent;
            HostPlatform.Init(Xamarin.Forms.Device.Android, Xamarin.Forms.TargetIdiom.Phone);
            // The service alarm's intent is started directly. Its start command must answer
            // Sticky.
            Assert.Equal(StartCommandResult.Sticky, HostPlatform.Run(() => Task.FromResult(AndroidDevice.StartService(service))));
            // The service works on after starting, so the test polls for up to 10 seconds (100 ×
            // 100 ms) until it leaves the running services.
            for (var i = 0; i < 100 && AndroidDevice.Services.ContainsKey(typeof(BackgroundService)); i++)
                await Task.Delay(100);
            // By then the worker's and the service's passes together must have left four sync
            // traces.
            Assert.Equal(4, GlobalSettings.Current.SyncTraces.Count);
        }

        [Theory]
        [InlineData(-1, "SMS sent")]
        [InlineData(2, "Radio off")]
        [InlineData(5, null)]
        public async Task SentResultShowsItsToast(int code, string toast)
        {
            // No run is started: only the receiver's toast for each result code is checked.
            Phone.Reset();
            // Result code -1 (Android's OK result) toasts "SMS sent", 2 (radio off) toasts "Radio
            // off", and code 5 gives no toast.
            await AndroidDevice.Broadcast(new Intent(Application.Context, typeof(SmsSentBroadcastReceiver)), code);
            Assert.Equal(toast, AndroidDevice.Toasts.SingleOrDefault());
        }

        [Fact]
        public async Task NewPushTokenIsSavedAndSentToTheServer()
        {
            await using var run = await Phone.Start(10);
            AndroidDevice.NewToken("tok-1");
            // The token reaches the server asynchronously, so the test polls the store for up to 5
            // seconds (50 × 100 ms) before checking both the server and the local settings.
            for (var i = 0; i < 50 && run.Store()["users"][0]["PushToken"]?.ToString() != "tok-1"; i++)
                await Task.Delay(100);
            Assert.Equal(("tok-1", "tok-1"), (run.Store()["users"][0]["PushToken"]?.ToString(), GlobalSettings.Current.PushToken));
        }
    }
}
