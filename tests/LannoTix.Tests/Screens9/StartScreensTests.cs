/*
 * Exercises the start-up flow against a CoreRun backend: login and its errors, remembered sessions
 * across a simulated restart, home initialisation and its tile counts, the notification prompt,
 * the contact form and the video list. Some tests call view models directly and read their
 * properties. Others open pages through User and HostPlatform and act on the visible text. The
 * backend store, seeded per test, supplies the data and records what the app sends back.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using LannoTix.DataAccessLayer;
using LannoTix.Host;
using LannoTix.Interfaces;
using LannoTix.Interfaces.WebServices;
using LannoTix.Models.Local;
using LannoTix.Tests.Core;
using LannoTix.ViewModels;
using LannoTix.ViewModels.Parameters;
using LannoTix.ViewModels.Tutorials;
using LannoTix.Views.Xaml;
using LannoTix.Views.Xaml.HomeView;
using LannoTix.Views.Xaml.Parameters;
using Mobile.Core.Helpers;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xunit;

namespace LannoTix.Tests.Screens9
{
    public class StartScreensTests
    {
        [Fact]
        public async Task LoginRefusesEmptyFieldsAndAWrongPasswordThenOpensTheUsersData()
        {
            await using var run = await CoreRun.Start();
            // Logout runs first so the run's own session cannot satisfy SignIn. A username without
            // a password must then be refused.
            await HomeViewModel.Logout();
            var login = new LoginViewModel { Username = run.Username };
            Assert.False(await login.SignIn());
            Assert.Equal("Merci de saisir votre identifiant et votre mot de passe.", login.MessageBox.Message);
            login.Password = "faux";
            Assert.False(await login.SignIn());
            Assert.Equal("Identifiant ou mot de passe incorrect.", login.MessageBox.Message);

            // With the right password and RememberMe, the username and the auto-connect flag go
            // into GlobalSettings, and the office physicians are loaded into UserSettings.
            login.Password = "pw";
            login.RememberMe = true;
            Assert.True(await login.SignIn());
            Assert.Null(login.MessageBox.Message);
            Assert.Equal((run.Username, true), (GlobalSettings.Current.LastUsername, GlobalSettings.Current.AutoConnect));
            Assert.Equal("Dr Martin", UserSettings.Current.OfficePhysicians.Current.Name);
        }

        [Fact]
        public async Task ARememberedUserGoesOnAfterARestartUntilLogout()
        {
            await using var run = await CoreRun.Start();
            Assert.True(await new LoginViewModel { Username = run.Username, Password = "pw", RememberMe = true }.SignIn());
            // A restart: nothing in memory but the files.
            WebServiceBase.Token = null;
            // Reloading GlobalSettings with the token cleared leaves only what was saved to disk.
            // The successful notifications call proves AutoConnect restored a working token.
            GlobalSettings.Initialize(true);
            Assert.True(await new LoginViewModel().AutoConnect());
            var service = MobileUnity.Resolve<INotificationWebService>();
            await service.Notifications(0, 1);
            Assert.True(service.IsSuccess);

            // After logout, auto-connect fails, but the last username is still there to prefill
            // the form.
            await HomeViewModel.Logout();
            GlobalSettings.Initialize(true);
            var login = new LoginViewModel();
            Assert.False(await login.AutoConnect());
            Assert.Equal((run.Username, false), (login.Username, login.RememberMe));
        }

        [Fact]
        public async Task HomeAsksForTheFirstSyncThenCountsTheTilesAndSignsOutARefusedSession()
        {
            var now = DateTime.Now;
            await using var run = await CoreRun.Start(store =>
            {
                store["notes"] = new JArray(new JObject { ["Id"] = 1, ["PhysicianId"] = "p1" }, new JObject { ["Id"] = 2, ["PhysicianId"] = "p1" });
                // Only the ToBeConfirmed appointment counts as to do, and only today's
                // notification counts as recent, which gives the two 1s checked below. A published
                // 9.0 against the app's 1.0 turns on the upgrade tile.
                store["appointments"] = new JArray(CoreRun.Appointment(1, 1, now.AddDays(1), "ToBeConfirmed"), CoreRun.Appointment(2, 1, now.AddDays(2)));
                store["notifications"] = new JArray(JObject.FromObject(new { Description = "a", CreationDate = now }), JObject.FromObject(new { Description = "b", CreationDate = now.AddDays(-2) }));
                store["versions"] = new JArray(JObject.FromObject(new { VersionCode = 2, VersionName = "9.0" }));
            });
            ((AppConfig)MobileUnity.Resolve<IAppInfo>()).VersionName = "1.0";
            var home = new HomeViewModel();
            // Before any sync, Initialize returns true: home asks for the first synchronisation.
            Assert.True(await home.Initialize(false));

            User.Open(() => new ContentPage());
            // SynchronizationView removes itself once done, leaving no modal. Initialize then
            // returns false.
            HostPlatform.Run(() => Application.Current.MainPage.Navigation.PushModalAsync(new SynchronizationView(true)));
            HostPlatform.Idle();
            Assert.Empty(Application.Current.NavigationProxy.ModalStack);
            Assert.False(await home.Initialize(false));
            Assert.Equal((2, 1, 1, 0, true), (home.NotesCount, home.AppointmentToDoCount, home.LastNotificationCount, home.PendingUploadCount, home.ShowUpgrade));

            var disconnected = false;
            home.Disconnect += (s, e) => disconnected = true;
            // The backend refuses an expired token. Initialize fails, raises Disconnect and clears
            // the saved token.
            WebServiceBase.Token = "expired";
            Assert.False(await home.Initialize(false));
            Assert.True(disconnected);
            Assert.Null(GlobalSettings.Current.Token);
        }

        [Fact]
        public async Task HomeAsksForNotificationsOnceAndRunsTheFirstSync()
        {
            await using var run = await CoreRun.Start(store =>
            {
                store["notes"] = new JArray(new JObject { ["Id"] = 1, ["PhysicianId"] = "p1" });
                store["versions"] = new JArray(JObject.FromObject(new { VersionCode = 2, VersionName = "9.0" }));
            });
            ((AppConfig)MobileUnity.Resolve<IAppInfo>()).VersionName = "1.0";
            User.Open(() => new HomeView(null));
            // On a first start the push-notification prompt fills the page. "Plus tard" closes it
            // and sets both setup flags, and home then shows the synced counts.
            Assert.IsType<ActivatePushNotificationsView>(((ContentPage)HostPlatform.CurrentPage).Content);
            User.Do("tap", "Plus tard");
            Assert.Empty(Application.Current.NavigationProxy.ModalStack);
            Assert.True(UserSettings.Current.HasPopNotificationsParameters && UserSettings.Current.HasConfiguredApplication);
            // Still on home once the prompt is closed: the synced counts and the update tile show.
            var home = (HomeViewModel)HostPlatform.CurrentPage.BindingContext;
            Assert.Equal((1, true), (home.NotesCount, home.ShowUpgrade));
        }

        [Fact]
        public async Task HiddenPhysicianNotificationsLeaveHomeWithoutTheirCount()
        {
            await using var run = await CoreRun.Start(store => store["notifications"] = new JArray(JObject.FromObject(new { Description = "a", CreationDate = DateTime.Now })));
            // With the app marked configured, Initialize returns false. Hiding physician
            // notifications then drops today's notification from the count.
            UserSettings.Current.HasConfiguredApplication = true;
            new AgendaParametersViewModel { HidePhysicianNotifications = true }.Verify();
            var home = new HomeViewModel();
            Assert.False(await home.Initialize(false));
            Assert.Equal(0, home.LastNotificationCount);
        }

        [Fact]
        public async Task ContactSendsTheMessageAndCloses()
        {
            await using var run = await CoreRun.Start();
            User.Open(() => new ContentPage());
            HostPlatform.Run(() => Application.Current.MainPage.Navigation.PushModalAsync(new ContactView()));
            // The first word picks the field; the stored message is the text after it.
            User.Do("type", "Message Bonjour, une question.");
            User.Do("tap", "Envoyer");
            // Answering the confirmation dialog with Ok closes the modal. The backend stores the
            // message with type Contact and the signed-in username.
            Assert.Equal("Votre message a bien été envoyé.", HostPlatform.Dialog.Message);
            HostPlatform.Answer("Ok");
            HostPlatform.Idle();
            Assert.Empty(Application.Current.NavigationProxy.ModalStack);
            var contact = run.Store()["contacts"].Single();
            Assert.Equal(("Contact", "Bonjour, une question.", run.Username), ((string)contact["Type"], (string)contact["Message"], (string)contact["Username"]));
        }

        [Fact]
        public async Task VideosAreGroupedByCategory()
        {
            // Groups follow the order in which their category first appears, and videos keep their
            // input order within a group, so Démarrer lists the first and the third.
            await using var run = await CoreRun.Start(store => store["videos"] = JArray.FromObject(new[]
            {
                new { Title = "Premiers pas", Url = "https://v/1", Duration = 95, Category = "Démarrer" },
                new { Title = "Rappels", Url = "https://v/2", Duration = 180, Category = "SMS" },
                new { Title = "Agenda", Url = "https://v/3", Duration = 240, Category = "Démarrer" },
            }));
            var videos = new VideoListViewModel();
            await videos.Initialize(false);
            Assert.Equal(new[] { "Démarrer: Premiers pas, Agenda", "SMS: Rappels" }, videos.GroupedVideo.Select(g => g.Key + ": " + string.Join(", ", g.Select(v => v.Title))));
        }
    }
}
