/*
 * Tests the document list, upload queue, notes and notifications screens. Start seeds the server
 * store through CoreRun, makes "p1" current and hides the document slider. It then uploads each
 * named document through IUploadWebService, in the order given. Show opens a page through
 * User.Open and returns the platform's current page. Checks read run.Store() for the server,
 * DbAccessor for the phone, and User.Shown for the screen. Selection changes and view model edits
 * go through HostPlatform.Run, so they happen where the view reacts to them.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using LannoTix.DataAccessLayer;
using LannoTix.Host;
using LannoTix.Interfaces.WebServices;
using LannoTix.Models.Api;
using LannoTix.Models.Db;
using LannoTix.Models.Local;
using LannoTix.Tests.Core;
using LannoTix.ViewModels;
using LannoTix.ViewModels.Documents;
using LannoTix.ViewModels.Notes;
using LannoTix.Views.Xaml.CurrentDayViews;
using LannoTix.Views.Xaml.Documents;
using LannoTix.Views.Xaml.Notes;
using Mobile.Core.Helpers;
using Newtonsoft.Json.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

namespace LannoTix.Tests.Screens6
{
    public class DocumentsNotesTests
    {
        public DocumentsNotesTests()
        {
            HostPlatform.Init();
        }

        /// <summary>
        /// fill may be null, in which case CoreRun starts with its default store.
        /// </summary>
        private static async Task<CoreRun> Start(Action<JObject> fill = null, params string[] documents)
        {
            var run = await CoreRun.Start(fill);
            UserSettings.Current.OfficePhysicians = new OfficePhysicians { Current = new OfficePhysician { Id = "p1" } };
            UserSettings.Current.HideDocumentSlider = true;
            foreach (var title in documents)
            {
                // Each document is sent as title plus ".jpg" with a two-byte body. The list test
                // expects the last one uploaded to show first.
                await MobileUnity.Resolve<IUploadWebService>().Upload(title + ".jpg", title, null, new byte[] { 1, 2 });
            }
            return run;
        }

        private static T Show<T>(Func<T> page) where T : Page
        {
            User.Open(page);
            return (T)HostPlatform.CurrentPage;
        }

        private static string[] Titles(DocumentsViewModel vm) => vm.Documents.Select(x => x.File.Title).ToArray();

        [Fact]
        public async Task DocumentsShowNewestFirstAndSortAgainByTitle()
        {
            // The slider is turned back on only so that "Ne plus afficher" can hide it again and
            // stamp today's date.
            await using var run = await Start(null, "B", "A", "C");
            UserSettings.Current.HideDocumentSlider = false;
            Show<Page>(() => new DocumentsView());
            User.Do("tap", "Ne plus afficher");
            Assert.True(UserSettings.Current.HideDocumentSlider);
            Assert.Equal(DateTime.Today, UserSettings.Current.LastDocumentSliderView.Date);
            var vm = (DocumentsViewModel)HostPlatform.CurrentPage.BindingContext;
            // C, A, B reverses the upload order B, A, C, so the newest is first.
            Assert.Equal(new[] { "C", "A", "B" }, Titles(vm));

            User.Do("tap", "Trie par date");
            User.Do("row", "1");
            // After "Trie par date", choosing row 1 gives C, B, A.
            Assert.Equal(new[] { "C", "B", "A" }, Titles(vm));
            User.Do("tap", "Trie par titre");
            User.Do("row", "1");
            // After "Trie par titre", choosing row 1 gives A, B, C.
            Assert.Equal(new[] { "A", "B", "C" }, Titles(vm));
        }

        [Fact]
        public async Task DeleteFromThePhoneKeepsTheDocumentOnTheAccount()
        {
            await using var run = await Start(null, "A", "B");
            var vm = (DocumentsViewModel)Show(() => new DocumentsView()).BindingContext;
            // Every file is downloaded first, so the two kinds of delete can be told apart by
            // IsDownloaded.
            User.Do("tap", "Tout télécharger");
            Assert.All(vm.Documents, x => Assert.True(x.IsDownloaded));
            FileViewModel a = vm.Documents.Single(x => x.File.Title == "A"), b = vm.Documents.Single(x => x.File.Title == "B");

            HostPlatform.Run(() => a.IsSelected = true);
            // UpdateSelection runs after the flag is set so that the delete commands act on the
            // selected file.
            HostPlatform.Run(vm.UpdateSelection);
            User.Do("tap", "Supprimer du téléphone");
            Assert.False(a.IsDownloaded);
            // Deleting from the phone only removes the local file. Both uploads stay on the
            // server.
            Assert.Equal(2, run.Store()["uploads"].Count());

            HostPlatform.Run(() => b.IsSelected = true);
            HostPlatform.Run(vm.UpdateSelection);
            User.Do("tap", "Supprimer");
            User.Do("answer", "Continuer");
            // A full delete, once confirmed, removes B from the server, from the phone and from
            // the list.
            Assert.Equal("A", (string)run.Store()["uploads"].Single()["Title"]);
            Assert.False(b.IsDownloaded);
            Assert.Equal(new[] { "A" }, Titles(vm));
        }

        [Fact]
        public async Task NewDocumentIsQueuedThenUploadedAndTheQueueShown()
        {
            await using var run = await Start();
            // The picked photo holds three bytes, and a file with the same name in the cache
            // directory holds five different bytes. The uploaded Content therefore shows which
            // copy was sent.
            MediaPicker.PhotoPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".jpg");
            File.WriteAllBytes(MediaPicker.PhotoPath, new byte[] { 1, 2, 3 });
            File.WriteAllBytes(Path.Combine(FileSystem.CacheDirectory, Path.GetFileName(MediaPicker.PhotoPath)), new byte[] { 9, 9, 9, 9, 9 });
            // Granting the photos permission lets "Prendre une photo" go ahead.
            Permissions.Granted.Add(typeof(Permissions.Photos));
            Show(() => new NewDocumentView(false));
            User.Do("type", "\"Titre (facultatif)\" Ordonnance");
            User.Do("tap", "Prendre une photo");
            User.Do("tap", "Envoyer");

            // After sending, the app is expected to show the upload queue with the item marked as
            // sent.
            Assert.IsType<CurrentUploadsView>(HostPlatform.CurrentPage);
            Assert.Contains("Statut : Envoyé", User.Shown());
            var upload = run.Store()["uploads"].Single();
            Assert.Equal(("Ordonnance", "AQID"), ((string)upload["Title"], (string)upload["Content"]));
        }

        [Fact]
        public async Task FailedUploadIsSentAgainThenCleaned()
        {
            await using var run = await Start();
            var photo = Path.GetTempFileName();
            var token = WebServiceBase.Token;
            // With no token, the upload that Add queues is expected to fail. The token is restored
            // before the retry.
            WebServiceBase.Token = null;
            await MobileUnity.Resolve<Services.UploadService>().Add(new UploadFile { Title = "Bilan", FileName = "b.jpg", Path = photo });
            WebServiceBase.Token = token;
            Show(() => new CurrentUploadsView(null));
            Assert.Contains("Statut : Échec", User.Shown());

            User.Do("tap", "Envoyer");
            Assert.Contains("Statut : Envoyé", User.Shown());
            // The retry puts exactly one upload on the server.
            Assert.Single(run.Store()["uploads"]);
            User.Do("tap", "Nettoyer");
            Assert.Contains("Aucun document à envoyer.", User.Shown());
            // Cleaning empties the local queue table as well as the screen.
            Assert.Empty(await DbAccessor.Current.GetAllAsync<UploadFile>());
        }

        [Fact]
        public async Task NoteIsCreatedUpdatedAndDeletedOnTheServerAndThePhone()
        {
            await using var run = await Start();
            var form = Show(() => new CreateOrUpdateNoteView());
            HostPlatform.Run(() => ((CreateOrUpdateNoteViewModel)form.BindingContext).Message = "Appeler le labo");
            User.Do("tap", "Ajouter");
            // A new note is stored on the server with the current physician's id.
            Assert.Equal(("Appeler le labo", "p1"), ((string)run.Store()["notes"].Single()["Message"], (string)run.Store()["notes"].Single()["PhysicianId"]));

            Show(() => new NotesListView());
            // Tapping a note's text opens its edit form.
            User.Do("tap", "Appeler le labo");
            HostPlatform.Run(() => ((CreateOrUpdateNoteViewModel)HostPlatform.CurrentPage.BindingContext).Message = "Rappeler le labo");
            User.Do("tap", "Mettre à jour");
            Assert.Equal("Rappeler le labo", (string)run.Store()["notes"].Single()["Message"]);
            Assert.Contains("Rappeler le labo", User.Shown());

            // The icon button is tapped by its glyph text, then the confirmation dialog is
            // answered.
            User.Do("tap", "\uf2ed");
            User.Do("answer", "Supprimer");
            Assert.Empty(run.Store()["notes"]);
            Assert.Empty(await DbAccessor.Current.GetAllAsync<Note>());
        }

        [Fact]
        public async Task AppointmentNotesAreListedAndSavedAsTheirDescription()
        {
            var noted = CoreRun.Appointment(1, 1, new DateTime(2030, 1, 8, 10, 0, 0));
            noted["Description"] = "Apporter l'ordonnance";
            await using var run = await Start(s => s["appointments"] = new JArray(noted));
            // Start does not sync, so this sync is what brings the appointment onto the phone for
            // the notes list.
            await new SynchronizationViewModel(false).RefreshAll();
            Show(() => new NotesListView());
            User.Do("tap", "Apporter l'ordonnance");
            Assert.Contains("à 10:00", User.Shown());
            User.Do("type", "\"Note (obligatoire)\" Apporter la radio");
            User.Do("tap", "Mettre à jour");
            // Saving the note writes it to the appointment's Description on the server.
            Assert.Equal("Apporter la radio", (string)run.Store()["appointments"][0]["Description"]);
            Assert.Contains("Apporter la radio", User.Shown());
        }

        [Fact]
        public void NoteCardCutsLongMessagesAt400CharactersOr8LinesUntilExpanded()
        {
            // An app instance is created on the platform thread before any card is built.
            HostPlatform.Run(() => new AppWpf());
            NoteItemView Card(string message) => HostPlatform.Run(() => Task.FromResult(new NoteItemView { BindingContext = new NoteItemViewModel(new Note { Message = message }) }));
            string Shown(NoteItemView card) => card.FindByName<Label>("MessageLabel").Text;

            var card = Card(new string('a', 401));
            // 401 characters are cut to 400, then " [...]" is appended.
            Assert.Equal(new string('a', 400) + " [...]", Shown(card));
            var lines = Card(string.Join("\n", Enumerable.Range(1, 9)));
            // Nine lines are cut to eight, and the marker goes on the end of the eighth.
            Assert.Equal("1\n2\n3\n4\n5\n6\n7\n8 [...]", Shown(lines));
            // A short message leaves the expand toggle hidden.
            Assert.False(Card("court").FindByName<StackLayout>("TogglePanel").IsVisible);

            // Expanding shows the whole message, and the toggle then reads "Réduire".
            HostPlatform.Run(() => ((NoteItemViewModel)card.BindingContext).IsExpanded = true);
            Assert.Equal(401, Shown(card).Length);
            Assert.Equal("Réduire", card.FindByName<Label>("ToggleText").Text);
        }

        [Fact]
        public async Task NotificationsComeNewestFirstAPageAtATime()
        {
            var start = new DateTime(2030, 1, 1);
            // 25 notifications one minute apart, so "n24" is the newest and "n0" the oldest.
            await using var run = await Start(s => s["notifications"] = new JArray(Enumerable.Range(0, 25).Select(i =>
                JObject.FromObject(new { NotificationType = "Message", Description = "n" + i, CreationDate = start.AddMinutes(i) }))));
            var vm = (NotificationsViewModel)Show(() => new LastNotificationsView()).BindingContext;
            // The first page holds 20, newest first.
            Assert.Equal(20, vm.Notifications.Count);
            Assert.Equal("n24", vm.Notifications[0].Description);

            HostPlatform.Run(vm.LoadMoreNotifications);
            HostPlatform.Run(vm.LoadMoreNotifications);
            // After two loads the count is still 25, so loading past the end adds nothing and
            // repeats nothing.
            Assert.Equal(25, vm.Notifications.Count);
            Assert.Equal("n0", vm.Notifications.Last().Description);
        }
    }
}
