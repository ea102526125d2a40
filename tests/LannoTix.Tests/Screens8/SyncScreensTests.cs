/*
 * Drives the practice-software synchronisation screens against a CoreRun backend whose store is
 * seeded for each test. Start seeds the store, points LANNOTIX_PRACTICE_FILE at a practice.json
 * beside it and registers a PracticeSoftware. Each test then changes what the screens find by
 * rewriting that file through Practice. Screens are built and tapped on the host UI thread through
 * HostPlatform.Run. HostPlatform.Idle follows each tap, so its asynchronous work is done before
 * the view model is read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using LannoTix.Host;
using LannoTix.Host.Wpf;
using LannoTix.Interfaces;
using LannoTix.Tests.Core;
using LannoTix.ViewModels;
using LannoTix.ViewModels.Sync;
using LannoTix.Views.UserControls;
using LannoTix.Views.WPF;
using LannoTix.Views.WPF.SyncViews;
using Mobile.Core.Helpers;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xunit;

namespace LannoTix.Tests.Screens8
{
    public class SyncScreensTests
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so every test gets a freshly initialised
        /// host with an AppWpf created on its UI thread.
        /// </summary>
        public SyncScreensTests()
        {
            HostPlatform.Init();
            HostPlatform.Run(() => Task.FromResult(new AppWpf()));
        }

        /// <summary>
        /// Without a store callback, the backend holds patients 1 and 2. The environment variable
        /// must be set before Practice runs, because Practice reads the path back from it.
        /// </summary>
        private static async Task<CoreRun> Start(object practice, Action<JObject> store = null)
        {
            CoreRun run = await CoreRun.Start(store ?? (s => s["patients"] = new JArray(CoreRun.Patient(1, "06 11 11 11 11"), CoreRun.Patient(2, "06 22 22 22 22"))));
            string file = Path.Combine(Path.GetDirectoryName(run.StoreFile), "practice.json");
            Environment.SetEnvironmentVariable("LANNOTIX_PRACTICE_FILE", file);
            Practice(practice);
            MobileUnity.RegisterInstance<IPracticeSoftware>(new PracticeSoftware());
            return run;
        }

        private static void Practice(object data)
        {
            string file = Environment.GetEnvironmentVariable("LANNOTIX_PRACTICE_FILE");
            // A null practice removes the file, which the verification reads as no software found.
            // Any other value overwrites the file, so a later Retry sees the new contents.
            if (data == null) File.Delete(file); else File.WriteAllText(file, JObject.FromObject(data).ToString());
        }

        /// <summary>
        /// An empty drivers array gives the missing-driver state used in the verification test.
        /// </summary>
        private static object Software(string[] drivers, params JObject[] patients) => new { Name = "Cabinet", Drivers = drivers, Patients = patients, SessionsToBill = new object[0] };

        /// <summary>
        /// Walks the logical tree depth first, yielding children before their parent and the root
        /// last. Callers use Single, so exactly one match must exist.
        /// </summary>
        private static IEnumerable<T> All<T>(Element root) => ((IElementController)root).LogicalChildren.SelectMany(All<T>).Concat(root is T t ? new[] { t } : new T[0]);

        /// <summary>
        /// The cast throws unless the view's first gesture recognizer is a TapGestureRecognizer.
        /// </summary>
        private static void Tap(View view) => ((TapGestureRecognizer)view.GestureRecognizers[0]).SendTapped(view);

        [Fact]
        public async Task VerifyFindsNewAndUpdatedPatientsAndTheFilterShowsEach()
        {
            // The store has patients 1 and 2. The practice keeps 1 identical, renames 2 and adds
            // 3, so verification must report one new and one modified patient and leave patient 1
            // out.
            JObject renamed = CoreRun.Patient(2, "06 22 22 22 22");
            renamed["LastName"] = "Durand";
            await using CoreRun run = await Start(Software(new[] { "Odbc" }, CoreRun.Patient(1, "06 11 11 11 11"), renamed, CoreRun.Patient(3, "06 33 33 33 33")));
            var page = HostPlatform.Run(async () =>
            {
                var split = new SplitView();
                await split.SetView<SyncParametersView>(null);
                return split;
            });
            var view = All<SyncPatientView>(page).Single();
            var vm = (SyncPatientViewModel)view.BindingContext;
            Assert.True(vm.SyncVerificationViewModel.IsSuccess);

            HostPlatform.Run(() => Tap(All<ButtonIcon>(view).Single(x => x.Title.Contains("Vérifier"))));
            HostPlatform.Idle();
            Assert.Equal(new[] { "Durand P2", "Nom P3" }, vm.Patients.Select(x => x.FullName));
            Assert.Equal("1 nouveau(x) patient(s), 1 patient(s) modifié(s).", vm.Message);

            var picker = All<Picker>(view).Single();
            // Index 2 narrows the list to the modified patient and index 1 to the new one.
            HostPlatform.Run(() => picker.SelectedIndex = 2);
            Assert.Equal(new[] { "Durand P2" }, vm.Patients.Select(x => x.FullName));
            HostPlatform.Run(() => picker.SelectedIndex = 1);
            Assert.Equal(new[] { "Nom P3" }, vm.Patients.Select(x => x.FullName));
        }

        [Fact]
        public async Task SendUploadsThePatientsFoundWithProgress()
        {
            // Patient 2 differs from the store only by its phone, and patient 3 is new, so two
            // patients are sent.
            await using CoreRun run = await Start(Software(new[] { "Oledb" }, CoreRun.Patient(2, "06 99 99 99 99"), CoreRun.Patient(3, "06 33 33 33 33")));
            var view = HostPlatform.Run(() => Task.FromResult(new SyncPatientView()));
            var vm = (SyncPatientViewModel)view.BindingContext;
            var progress = new List<double>();
            // Every change is recorded. With two patients, progress should step to 0.5 and then 1,
            // one step per patient.
            vm.PropertyChanged += (s, e) => { if (e.PropertyName == nameof(vm.Progress)) progress.Add(vm.Progress); };
            HostPlatform.Run(() => Tap(All<ButtonIcon>(view).Single(x => x.Title.Contains("Envoyer"))));
            HostPlatform.Idle();

            Assert.Equal(new[] { 0.5, 1 }, progress);
            Assert.Equal(1, view.FindByName<ProgressBar>("ProgressBar").Progress);
            Assert.Equal("2 patient(s) envoyé(s).", vm.Message);
            Assert.Empty(vm.Patients);
            // Patient 1 is untouched, so only ids above 1 are compared, with spaces removed so
            // that just the digits count.
            Assert.Equal(new[] { "0699999999", "0633333333" }, run.Store()["patients"].Where(x => (int)x["Id"] > 1).Select(x => x["PhoneNumbers"][0]["Phone"].ToString().Replace(" ", "")));
            // A second verification that finds nothing shows the upload reached the store.
            await vm.VerifyPatient();
            Assert.Empty(vm.Patients);
        }

        [Fact]
        public async Task DebtsListThePracticePatientsToBillSortedByTheChosenOrder()
        {
            // Patient 1 has two sessions (30 + 25 = 55) and a future appointment, so its date is
            // next and it is not flagged past. Patient 2 has one session of 60 and no appointment,
            // so its date is past, the session date, and it is flagged past. Patient 9 is not a
            // practice patient and gets no row.
            DateTime next = DateTime.Today.AddDays(2).AddHours(9), past = DateTime.Today.AddDays(-5);
            await using CoreRun run = await Start(new
            {
                Name = "Cabinet",
                Drivers = new[] { "Odbc" },
                Patients = new[] { CoreRun.Patient(1, "06 11 11 11 11"), CoreRun.Patient(2, "06 22 22 22 22") },
                SessionsToBill = new object[] { new { PatientId = 1, Date = past, Amount = 30 }, new { PatientId = 1, Date = past.AddDays(1), Amount = 25 }, new { PatientId = 2, Date = past, Amount = 60 }, new { PatientId = 9, Date = past, Amount = 10 } },
            }, s => s["appointments"] = new JArray(CoreRun.Appointment(1, 1, next)));
            await new SynchronizationViewModel(false).RefreshAll();
            var view = HostPlatform.Run(() => Task.FromResult(new PatientDebtsView()));
            HostPlatform.Run(view.OnAppearing);
            HostPlatform.Idle();
            var vm = (PatientDebtsViewModel)view.BindingContext;

            Assert.Equal(new[] { ("Nom P1", 55.0, 2, next, false), ("Nom P2", 60.0, 1, past, true) },
                vm.PatientDebts.Select(x => (x.Patient.FullName, x.TotalSessions.TotalDouble, x.AppointmentsToBillCount, x.NextOrLastAppointmentDate, x.IsPastAppointment)));
            // For this data the two sort choices give opposite orders: index 1 puts patient 2
            // first, and index 2 puts patient 1 first.
            HostPlatform.Run(() => All<Picker>(view).Single().SelectedIndex = 1);
            Assert.Equal(new[] { 2, 1 }, vm.PatientDebts.Select(x => x.Patient.Id));
            HostPlatform.Run(() => All<Picker>(view).Single().SelectedIndex = 2);
            Assert.Equal(new[] { 1, 2 }, vm.PatientDebts.Select(x => x.Patient.Id));
        }

        [Fact]
        public async Task VerificationSaysWhatIsMissingOffersTheFilesAndPassesOnRetry()
        {
            await using CoreRun run = await Start(null);
            var vm = new SyncVerificationViewModel();
            await vm.Retry();
            Assert.Equal((false, "Logiciel introuvable", false), (vm.IsSuccess, vm.Title, vm.ShowDownloadButton));

            // An empty driver list gives the missing-driver state, which offers both a download
            // and a file upload.
            Practice(Software(new string[0]));
            await vm.Retry();
            Assert.Equal((false, "Pilote manquant", true, true), (vm.IsSuccess, vm.Title, vm.ShowDownloadButton, vm.ShowUploadButton));
            // InstallDriver only launches the install: IsDownloading is back to false, and the
            // message asks for a new check.
            await vm.InstallDriver(true);
            Assert.Equal((false, "Installation lancée : vérifiez à nouveau une fois terminée."), (vm.IsDownloading, vm.SoftwareMessage));
            await vm.UploadViewModel.Upload();
            Assert.Equal((1.0, "1 fichier(s) envoyé(s)."), (vm.UploadViewModel.Progress, vm.UploadViewModel.Message));
            Assert.Equal("practice.json", run.Store()["uploads"].Single()["FileName"].ToString());

            // The practice file still lists no drivers, yet the retry passes and reports Oledb
            // drivers but no Odbc ones.
            await vm.Retry();
            Assert.Equal((true, true, false), (vm.IsSuccess, vm.HasOledbDrivers, vm.HasOdbcDrivers));
        }

        [Fact]
        public async Task WithNoSoftwareFoundTheCheckCanBeMadeAgain()
        {
            // The same missing-software state, driven through the parameters page. Writing an Odbc
            // practice and tapping the retry button replaces the error with the patient check.
            await using CoreRun run = await Start(null);
            User.Open(() => new WpfParametersView());
            User.Do("tap", "Synchronisation");
            Assert.Contains("Logiciel introuvable", User.Shown());
            Practice(Software(new[] { "Odbc" }));
            User.Do("tap", "Vérifier à nouveau");
            Assert.Contains("Vérifier les nouveaux patients", User.Shown());
        }
    }
}
