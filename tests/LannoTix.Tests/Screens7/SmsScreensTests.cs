/*
 * Tests the SMS screens: sending reminders, SMS for a chosen day, send history, SMS settings and
 * the permission check. FakeDevice stands in for device interfaces by answering chosen members by
 * name. Some tests run on Phone, with sent texts caught in AndroidDevice.Outbox; others read the
 * server's record in run.Sent. Dispose resets the static state these tests share: Phone, the
 * SMS-app flag, granted permissions and the current activity.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using AndroidStandIn;
using LannoTix.AndroidSMS.Activities;
using LannoTix.DataAccessLayer;
using LannoTix.Host;
using LannoTix.Interfaces;
using LannoTix.Models.Api;
using LannoTix.Models.Db;
using LannoTix.Models.Local;
using LannoTix.Services;
using LannoTix.Tests.AndroidSms;
using LannoTix.Tests.Core;
using LannoTix.ViewModels;
using LannoTix.ViewModels.Parameters;
using LannoTix.ViewModels.Reminders;
using LannoTix.ViewModels.Sms;
using LannoTix.ViewModels.Sync;
using LannoTix.Views.Xaml;
using LannoTix.Views.Xaml.Parameters;
using LannoTix.Views.Xaml.Reminders;
using LannoTix.Views.Xaml.SMS;
using Mobile.Core.Helpers;
using Mobile.Core.Interfaces;
using Newtonsoft.Json.Linq;
using Plugin.CurrentActivity;
using Xamarin.Forms;
using Xunit;
using Permissions = Xamarin.Essentials.Permissions;

namespace LannoTix.Tests.Screens7
{
    /// <summary>
    /// A device answering the members named, else granted / false.
    /// </summary>
    public class FakeDevice : DispatchProxy
    {
        /// <summary>
        /// Pairs of member name and answer. When a name appears twice, the first pair wins.
        /// </summary>
        private (string Member, object Answer)[] _answers;

        /// <summary>
        /// DispatchProxy.Create builds the proxy, and the answers are stored on that same instance
        /// right after.
        /// </summary>
        public static T Create<T>(params (string, object)[] answers)
        {
            T device = Create<T, FakeDevice>();
            ((FakeDevice)(object)device)._answers = answers;
            return device;
        }

        /// <summary>
        /// Looks up the answer by method name, so overloads share one answer. With no match or a
        /// null answer, it returns a completed true for Task&lt;bool&gt;, false for bool, and null
        /// for any other return type.
        /// </summary>
        protected override object Invoke(MethodInfo method, object[] args) => _answers.FirstOrDefault(x => x.Member == method.Name).Answer
            ?? (method.ReturnType == typeof(Task<bool>) ? Task.FromResult(true) : method.ReturnType == typeof(bool) ? false : null);
    }

    public class SmsScreensTests : IDisposable
    {
        /// <summary>
        /// Phone.Leave is called both before and after the other resets.
        /// </summary>
        public void Dispose()
        {
            Phone.Leave();
            AppConfig.IsSmsApp = false;
            Permissions.Granted.Clear();
            CrossCurrentActivity.Current.Activity = null;
            Phone.Leave();
        }

        /// <summary>
        /// Seeds three patients. Patient 2 has an 01 number, the others 06 numbers. The sync runs
        /// before any page opens.
        /// </summary>
        private static async Task<CoreRun> Start(params JObject[] appointments)
        {
            CoreRun run = await CoreRun.Start(store =>
            {
                store["patients"] = new JArray(CoreRun.Patient(1, "06 11 11 11 11"), CoreRun.Patient(2, "01 22 22 22 22"), CoreRun.Patient(3, "06 33 33 33 33"));
                store["appointments"] = new JArray(appointments);
            });
            await new SynchronizationViewModel(true).RefreshAll();
            return run;
        }

        private static T Vm<T>(Page page) => (T)page.BindingContext;

        [Fact]
        public async Task RemindersPageSendsTheDueRemindersOncePerPatientWithTheirTraceWhateverTheAutomaticSettings()
        {
            await using CoreRun run = await Phone.Start(10, store =>
            {
                DateTime tomorrow = DateTime.Today.AddDays(1).AddHours(9);
                store["patients"] = new JArray(CoreRun.Patient(1, "06 11 11 11 11"), CoreRun.Patient(3, "06 33 33 33 33"));
                store["appointments"] = new JArray(CoreRun.Appointment(1, 1, tomorrow), CoreRun.Appointment(2, 1, tomorrow.AddHours(2)), CoreRun.Appointment(3, 3, tomorrow), CoreRun.Appointment(4, 3, tomorrow.AddDays(1)));
            });
            // The repositories are initialized before the page opens.
            await RepoService.Initialize();
            UserSettings.Current.IsAutoSmsReminderActivated = false;
            var page = User.Open(() => new SendRemindersView());
            // Patient 1 has two appointments tomorrow and patient 3 has one, plus one the day
            // after. One entry per patient is expected: 1 and 3.
            Assert.Equal(new[] { 1, 3 }, Vm<SendRemindersViewModel>(page).Appointments.Select(x => x.PatientId).OrderBy(x => x));

            User.Do("tap", "Envoyer les rappels");
            // One SMS goes to each patient, even with automatic reminders off.
            Assert.Equal(new[] { "0611111111", "0633333333" }, AndroidDevice.Outbox.Select(x => x.To).OrderBy(x => x));
            // A single trace holds both items and is marked as manual.
            Assert.Equal((2, true), (run.Store()["smsTraces"].Single()["Items"].Count(), (bool)run.Store()["smsTraces"][0]["Log"]["IsManual"]));
            Assert.Contains("2 rappels SMS envoyés", User.Shown());

            // Nothing is due on a second tap, so the outbox stays at 2 and the screen reports 0.
            User.Do("tap", "Envoyer les rappels");
            Assert.Equal(2, AndroidDevice.Outbox.Count);
            Assert.Contains("0 rappels SMS envoyés", User.Shown());
        }

        [Fact]
        public async Task RemindersPageRefreshesAsThePassDoesAndRemindsOtherPhysiciansPatientsOnlyWithOfficeReminders()
        {
            DateTime tomorrow = DateTime.Today.AddDays(1).AddHours(9);
            await using CoreRun run = await CoreRun.Start(store =>
            {
                store["patients"] = new JArray(CoreRun.Patient(1, "06 11 11 11 11"), CoreRun.Patient(4, "06 44 44 44 44"));
                store["appointments"] = new JArray(CoreRun.Appointment(1, 1, tomorrow), CoreRun.Appointment(2, 4, tomorrow, physicianId: "p2"));
            });
            UserSettings.Current.SyncOffice = true;
            // No sync runs first. After the tap both appointments are stored, so the page's pass
            // fetches the office's data while SyncOffice is on, yet only the user's own patient
            // gets a reminder.
            User.Open(() => new SendRemindersView());
            User.Do("tap", "Envoyer les rappels");
            Assert.Equal(2, (await DbAccessor.Current.GetAllAsync<Appointment>()).Count);
            Assert.Equal(new[] { "0611111111" }, run.Sent.Select(x => x.Phone));

            (UserSettings.Current.SyncOffice, UserSettings.Current.SendOfficeReminder) = (false, true);
            // With SyncOffice off but SendOfficeReminder on, patient 4 is reminded too. run.Sent
            // keeps the earlier send.
            User.Open(() => new SendRemindersView());
            User.Do("tap", "Envoyer les rappels");
            Assert.Equal(new[] { "0611111111", "0644444444" }, run.Sent.Select(x => x.Phone));
        }

        [Fact]
        public async Task SmsOfADayGoesToThatDaysPatientsWithAMobileAndIsLogged()
        {
            DateTime day = DateTime.Today.AddDays(3).AddHours(10);
            // The cancelled appointment and the next day's appointment are left out of the list.
            await using CoreRun run = await Start(CoreRun.Appointment(1, 1, day), CoreRun.Appointment(2, 2, day, "ToBeConfirmed"), CoreRun.Appointment(3, 3, day, "Cancelled"), CoreRun.Appointment(4, 3, day.AddDays(1)));
            var vm = Vm<SmsPatientsViewModel>(User.Open(() => new SmsByDayView(SmsType.ByDay)));
            HostPlatform.Run(() => vm.Date = day.Date);
            HostPlatform.Idle();
            // Patient 2 is listed but not selected, so it gets no SMS.
            Assert.Equal(new[] { (1, true), (2, false) }, vm.Items.Select(x => (x.Info.PatientId, x.IsSelected)));

            // %%d is replaced by the appointment's date and time in the fr-FR format checked
            // below.
            vm.Text = "Rdv le %%d";
            User.Do("tap", "Envoyer");
            Assert.Equal(("0611111111", "Rdv le " + day.ToString("dddd d MMMM 'à' H:mm", new System.Globalization.CultureInfo("fr-FR"))), run.Sent.Select(x => (x.Phone, x.Text)).Single());
            SmsBulkLog log = (await DbAccessor.Current.GetAllAsync<SmsBulkLog>()).Single();
            // The log records the day, the one SMS sent, and that it was uploaded.
            Assert.Equal((SmsType.ByDay, day.Date, 1, true), (log.Type, log.CalendarDate, log.SmsSent, log.IsUploaded));
            Assert.Contains("Envoyé le", User.Shown());
        }

        [Fact]
        public async Task HistoryShowsEmptySendsOnlyWhenAskedAndCleansAfterConfirmation()
        {
            await using CoreRun run = await CoreRun.Start();
            // Two logs an hour apart, the earlier with no SMS sent.
            await SmsLogRepository.Add(new SmsBulkLog { Date = DateTime.Now, SmsSent = 2 });
            await SmsLogRepository.Add(new SmsBulkLog { Date = DateTime.Now.AddHours(-1), SmsSent = 0 });
            var page = User.Open(() => new SmsLogsView(true));
            Assert.Contains("16h30", User.Shown());
            // By default only the log that sent something is listed.
            Assert.Single(Vm<RemindersSummaryViewModel>(page).Traces);

            // The switch in the page's second row brings the empty sends into the list.
            HostPlatform.Run(() => ((StackLayout)((StackLayout)page.Content).Children[1]).Children.OfType<Switch>().Single().IsToggled = true);
            HostPlatform.Idle();
            Assert.Equal(new[] { 2, 0 }, Vm<RemindersSummaryViewModel>(page).Traces.Select(x => x.SmsSent));

            User.Do("tap", "Effacer l'historique");
            User.Do("answer", "Effacer");
            Assert.Empty(Vm<RemindersSummaryViewModel>(page).Traces);
            // Clearing after confirmation empties both the screen list and the local table.
            Assert.Empty(await DbAccessor.Current.GetAllAsync<SmsBulkLog>());
        }

        private static SmsParametersViewModel OpenSmsParameters()
        {
            // Of the two physicians, only the first has reader access. The settings test expects
            // it as the only SIM row.
            AppConfig.IsSmsApp = true;
            UserSettings.Current.OfficePhysicians = new OfficePhysicians { Physicians = new[] { new OfficePhysician { Id = "p2", Name = "Dr Leroy", HasReaderAccess = true }, new OfficePhysician { Id = "p3", Name = "Dr Sans Accès" } }.ToList() };
            return Vm<SmsParametersViewModel>(User.Open(() => new PageWrapper<SmsParametersView>()));
        }

        [Fact]
        public async Task SmsSettingsAreSavedOnLeavingReloadedAndSentToTheServer()
        {
            await using CoreRun run = await CoreRun.Start();
            var vm = OpenSmsParameters();
            HostPlatform.Run(() =>
            {
                (vm.DelayBetweenSms, vm.SelectedTrigger, vm.CustomSmsReminderText) = (3, vm.Trigger.Last(), "Rdv %%d avec %%p");
                vm.SimMapping.Single().Sim1 = false;
            });
            // The custom text option is tapped, then leaving the page saves the settings.
            User.Do("tap", "Configurer le texte du sms de rappel");
            HostPlatform.Run(() => HostPlatform.CurrentPage.SendDisappearing());
            HostPlatform.Idle();

            // Settings are reloaded from storage for the run's user, and a new view model is
            // initialized from them.
            UserSettings.Initialize(run.Username);
            var reloaded = new SmsParametersViewModel();
            await reloaded.Initialize();
            // The last trigger entry is Morning, and choosing a custom text turns on its flag.
            Assert.Equal((3, Models.Enums.MobileSmsTrigger.Morning, true, "Rdv %%d avec %%p"), (reloaded.DelayBetweenSms, reloaded.SelectedTrigger.Key, reloaded.IsCustomSmsReminderText, reloaded.CustomSmsReminderText));
            Assert.Equal(("Dr Leroy", false), (reloaded.SimMapping.Single().FullName, reloaded.SimMapping.Single().Sim1));
            // The server receives the trigger as its name.
            Assert.Equal("Morning", (string)run.Store()["smsSettings"].Single()["MobileSmsTrigger"]);
        }

        [Fact]
        public async Task AutomaticRemindersFollowTheirOwnBoxAndTurnOffWhenSmsIsRefused()
        {
            await using CoreRun run = await CoreRun.Start();
            var vm = OpenSmsParameters();
            User.Do("tap", "Activer les rappel SMS automatiques");
            Assert.True(UserSettings.Current.IsAutoSmsReminderActivated);
            User.Do("tap", "Ne pas envoyer pour les domiciles");
            // Turning on the exclusion for home visits leaves automatic reminders on.
            Assert.Equal((true, true), (UserSettings.Current.IsAutoSmsReminderActivated, UserSettings.Current.ExcludeHome));

            // From here on, the device can send SMS but refuses the permission request.
            MobileUnity.RegisterInstance(FakeDevice.Create<IDeviceSmsService>(("CanSendSms", true), ("RequestSmsPermission", Task.FromResult(false))));
            User.Do("tap", "Ne pas envoyer pour les domiciles");
            // Once the permission is refused, the same tap leaves automatic reminders and the
            // exclusion both off, in the view model and in settings.
            Assert.Equal((false, false, false), (vm.IsAutoSmsReminderActivated, UserSettings.Current.IsAutoSmsReminderActivated, UserSettings.Current.ExcludeHome));
        }

        [Fact]
        public void PermissionCheckShowsTheDevicesStatusesAndGetsTheSmsPermissionOnRequest()
        {
            // Phone is reset and given an activity. The device reports battery optimization and a
            // battery page, and only the phone permission is granted.
            Phone.Reset();
            CrossCurrentActivity.Current.Activity = new MainActivity();
            MobileUnity.RegisterInstance(FakeDevice.Create<IDeviceApi>(("IsBatteryOptimized", true), ("HasBatteryPage", true)));
            Permissions.Granted.Add(typeof(Plugin.Permissions.PhonePermission));
            var vm = Vm<SmsPermissionCheckViewModel>(User.Open(() => new PageWrapper<SmsPermissionCheckView>()));
            // Expected: phone state granted, SMS not granted, battery optimized, battery page
            // present, exact alarm not granted.
            Assert.Equal((true, false, true, true, false), (vm.HasReadPhoneStatePermission, vm.HasSmsPermission, vm.IsBatteryOptimized, vm.HasBatteryParameters, vm.HasScheduleExactAlarmPermission));
            Assert.Contains("Refusé", User.Shown());

            User.Do("tap", "Vérifier");
            // The request stays pending, so the flag is still false until the device answers.
            Assert.False(vm.HasSmsPermission);
            AndroidDevice.AnswerPermissions(true);
            // After the grant, Idle lets the view model take in the answer before it is read.
            HostPlatform.Idle();
            Assert.True(vm.HasSmsPermission);
            Assert.DoesNotContain("Refusé", User.Shown());
        }
    }
}
