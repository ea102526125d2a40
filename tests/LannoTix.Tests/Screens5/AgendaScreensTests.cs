/*
 * End-to-end agenda screen tests. Start seeds patient 1 and the given appointments, makes "p1" the
 * current physician, runs a full sync and only then opens the page, so the page loads data already
 * synced. User.Do drives the screen through text commands. Results are read from run.Store() for
 * the server side, from DbAccessor for the phone, and from User.Shown for the screen. Two tests
 * build views directly: the header counts and the clamping of the parameters.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using LannoTix.DataAccessLayer;
using LannoTix.Host;
using LannoTix.Models;
using LannoTix.Models.Api;
using LannoTix.Models.Db;
using LannoTix.Models.Local;
using LannoTix.Tests.Core;
using LannoTix.ViewModels;
using LannoTix.ViewModels.Agenda;
using LannoTix.ViewModels.Parameters;
using LannoTix.Views.Layout;
using LannoTix.Views.Utils;
using LannoTix.Views.Xaml;
using LannoTix.Views.Xaml.Agenda;
using LannoTix.Views.Xaml.Agenda.Header;
using LannoTix.Views.Xaml.Notes;
using LannoTix.Views.Xaml.AppointmentViews;
using LannoTix.Views.Xaml.Parameters;
using LannoTix.Views.Xaml.PatientsView;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xunit;

namespace LannoTix.Tests.Screens5
{
    public class AgendaScreensTests
    {
        public AgendaScreensTests()
        {
            HostPlatform.Init();
        }

        /// <summary>
        /// The physician must be set before the sync and the sync must finish before the page
        /// opens.
        /// </summary>
        private static async Task<CoreRun> Start(Func<Page> page, params JObject[] appointments)
        {
            CoreRun run = await CoreRun.Start(s =>
            {
                s["patients"] = new JArray(CoreRun.Patient(1, "06 11 11 11 11"));
                s["appointments"] = new JArray(appointments);
            });
            UserSettings.Current.OfficePhysicians = new OfficePhysicians { Current = new OfficePhysician { Id = "p1" } };
            await new SynchronizationViewModel(false).RefreshAll();
            User.Open(page);
            return run;
        }

        /// <summary>
        /// Walks LogicalChildren depth first and lists every descendant before the element itself.
        /// OfType filters out anything not of type T.
        /// </summary>
        private static IEnumerable<T> All<T>(Element root) => ((IElementController)root).LogicalChildren.SelectMany(All<T>).Concat(new[] { root }.OfType<T>());

        /// <summary>
        /// Single throws unless exactly one entry in that list has the id.
        /// </summary>
        private static JToken Stored(CoreRun run, string list, int id) => run.Store()[list].Single(x => (int)x["Id"] == id);

        [Fact]
        public void HeaderCountsFourGroupsLeavingPrivateOnesOutAndGivesThreeNotesOneLineEach()
        {
            // One appointment for each AppointmentStatus value, plus a private Confirmed one that
            // must not add to any count.
            var day = new AgendaDayModel
            {
                Appointments = Enum.GetValues<AppointmentStatus>().Select(x => new Appointment { Status = x })
                    .Append(new Appointment { Status = AppointmentStatus.Confirmed, IsPrivate = true }).ToList(),
                Notes = Enumerable.Range(1, 3).Select(x => new Note { Message = "Note " + x }).ToList()
            };
            HostPlatform.Run(() =>
            {
                var header = new AgendaHeaderView();
                header.SetInfo(day);
                // Called twice on purpose: the counts must be replaced on each call, not added to.
                header.SetInfo(day);
                Assert.Equal((1, 2, 3, 2), (header.AvailableCount, header.ToBeConfirmedCount, header.ConfirmedCount, header.CancelledCount));
                // Each of the three note summaries is limited to one line.
                Assert.Equal(new[] { 1, 1, 1 }, All<NoteHeaderSummaryView>(header).Select(x => x.MaxLines));
            });
        }

        [Fact]
        public async Task TimePickedInTheAgendaBecomesAPatientAppointmentListedThere()
        {
            await using CoreRun run = await Start(() => new AgendaViewV2());
            var today = All<SwipeDateLayout>(HostPlatform.CurrentPage).First();
            // What the platform's renderer sends for a tap two and a half hour lines down the day.
            HostPlatform.Run(() => today.GestureRecognizers.OfType<LocatedTappedGestureRecognizer>().Single().SendTapped(10, 150));
            // Idle must report true, which means the navigation started by the tap has settled
            // before the text commands run.
            Assert.True(HostPlatform.Idle());
            User.Do("tap", "Un patient");
            User.Do("tap", "Choisir");
            User.Do("row", "0");
            User.Do("type", "Motif Bilan");
            User.Do("tap", "Enregistrer");

            var stored = Stored(run, "appointments", 1);
            // A tap 150 down lands at 9:30, which is two and a half lines, so under these settings
            // the day's first line is 7:00. New appointments are stored as Confirmed.
            Assert.Equal((DateTime.Today.AddHours(9.5), 1, "Confirmed"), ((DateTime)stored["StartDateTime"], (int)stored["PatientId"], (string)stored["Status"]));
            Assert.Contains("Nom P1", User.Shown());
            Assert.Equal(1, All<AgendaHeaderView>(HostPlatform.CurrentPage).First().ConfirmedCount);
        }

        [Fact]
        public async Task PatientIsCreatedWithItsPhonesTyped()
        {
            await using CoreRun run = await Start(() => new PatientEditView());
            User.Do("type", "Nom Durand");
            User.Do("type", "Prénom Anne");
            // Dots and spaces are expected to be stripped. The first number is stored as Main and
            // the second as Mobile.
            User.Do("type", "Téléphone 01.23.45.67.89");
            User.Do("type", "\"Autre téléphone\" 06 12 34 56 78");
            User.Do("tap", "Enregistrer");

            // The new patient gets id 2 because patient 1 is already seeded.
            var stored = Stored(run, "patients", 2);
            Assert.Equal("Durand", (string)stored["LastName"]);
            Assert.Equal(new[] { "0123456789 Main", "0612345678 Mobile" }, stored["PhoneNumbers"].Select(x => $"{x["Phone"]} {x["PhoneNumberType"]}"));
            // The phone's own copy must keep the phone type too.
            var local = await DbAccessor.Current.Connection.FindAsync<Patient>(2);
            Assert.Equal(PhoneNumberType.Mobile, local.PhoneNumbers[1].PhoneNumberType);
        }

        [Fact]
        public async Task AppointmentToConfirmIsConfirmedOnTheServerAndLeavesTheList()
        {
            // Appointment 8 is already Confirmed, so row 0 is appointment 7.
            await using CoreRun run = await Start(() => new AppointmentToDoView(),
                CoreRun.Appointment(7, 1, DateTime.Today.AddDays(1).AddHours(9), "ToBeConfirmed"), CoreRun.Appointment(8, 1, DateTime.Today.AddDays(2), "Confirmed"));
            User.Do("row", "0");
            User.Do("answer", "Confirmer le rdv");

            Assert.Equal("Confirmed", (string)Stored(run, "appointments", 7)["Status"]);
            // Confirming also gives the server record a CreationDate.
            Assert.NotNull(Stored(run, "appointments", 7)["CreationDate"]);
            Assert.Equal(AppointmentStatus.Confirmed, (await DbAccessor.Current.Connection.FindAsync<Appointment>(7)).Status);
            Assert.Contains("Aucun rendez-vous à confirmer.", User.Shown());
        }

        [Fact]
        public async Task VerifyKeepsTheHoursWithinADayAndTheEndAfterTheStart()
        {
            // The parameters view sits inside a PageWrapper, so its view model is taken from the
            // wrapped content's BindingContext.
            await using CoreRun run = await Start(() => new PageWrapper<AgendaParametersView>());
            var page = (PageWrapper<AgendaParametersView>)HostPlatform.CurrentPage;
            var viewModel = (AgendaParametersViewModel)((View)page.Content).BindingContext;
            viewModel.AgendaStartHour = -3;
            viewModel.AgendaEndHour = 30;
            viewModel.AgendaLineHeight = 7;
            // Leaving the page saves the values clamped: start -3 becomes 0, end 30 becomes 24,
            // and line height 7 becomes 60.
            HostPlatform.Run(() => page.SendDisappearing());
            Assert.Equal((0, 24, 60), (UserSettings.Current.AgendaStartHour, UserSettings.Current.AgendaEndHour, UserSettings.Current.AgendaLineHeight));

            viewModel.AgendaStartHour = 18;
            viewModel.AgendaEndHour = 9;
            viewModel.Verify();
            // An end before the start is raised to one hour after it, so 18 and 9 become 18 and
            // 19.
            Assert.Equal((18, 19), (UserSettings.Current.AgendaStartHour, UserSettings.Current.AgendaEndHour));
        }
    }
}
