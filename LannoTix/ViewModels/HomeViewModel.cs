using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using LannoTix.DataAccessLayer;
using LannoTix.Interfaces.WebServices;
using LannoTix.Models;
using LannoTix.Models.Db;
using LannoTix.Models.Enums;
using LannoTix.Models.Local;
using LannoTix.Services;
using Mobile.Core.Helpers;
using Mobile.Core.Interfaces;
using Xamarin.Forms;

namespace LannoTix.ViewModels {
    /// <summary>
    /// The home tiles' counts and whether a newer version is published.
    /// </summary>
    public class HomeViewModel : ViewModelBase {
        private int _notesCount;
        private int _appointmentToDoCount;
        private int _lastNotificationCount;
        private int _pendingUploadCount;
        private bool _showUpgrade;
        private bool _workInProgress;

        public HomeViewModel() {
            RefreshCommand = new Command(async () => {
                WorkInProgress = true;
                await Initialize(true);
                WorkInProgress = false;
            });
        }

        /// <summary>
        /// The server refused the session; the session is already forgotten when this is raised.
        /// </summary>
        public event EventHandler Disconnect;

        public int NotesCount { get => _notesCount; set => Set(ref _notesCount, value); }

        public int AppointmentToDoCount { get => _appointmentToDoCount; set => Set(ref _appointmentToDoCount, value); }

        /// <summary>
        /// Today's notifications.
        /// </summary>
        public int LastNotificationCount { get => _lastNotificationCount; set => Set(ref _lastNotificationCount, value); }

        public int PendingUploadCount { get => _pendingUploadCount; set => Set(ref _pendingUploadCount, value); }

        public bool ShowUpgrade { get => _showUpgrade; set => Set(ref _showUpgrade, value); }

        public bool WorkInProgress { get => _workInProgress; set => Set(ref _workInProgress, value); }

        public ICommand RefreshCommand { get; }

        /// <summary>
        /// Loads the counts; refresh first downloads the user's data again (pull to refresh). True
        /// when the local data was never synchronised, so home opens the synchronisation.
        /// </summary>
        public async Task<bool> Initialize(bool refresh) {
            var service = MobileUnity.Resolve<INotificationWebService>();
            var notifications = await service.Notifications(0, 50);
            if (service.IsUnauthorized) {
                await Logout();
                Disconnect?.Invoke(this, EventArgs.Empty);
                return false;
            }

            if (!UserSettings.Current.HasConfiguredApplication) {
                return true;
            }

            if (refresh) {
                await new SynchronizationViewModel(false).RefreshAll();
            }

            var today = MobileUnity.Resolve<IDateTimeService>().Now.Date;
            // Offline the notification count keeps its last value; the agenda setting hides it.
            LastNotificationCount = UserSettings.Current.HidePhysicianNotifications ? 0 : notifications?.Count(x => x.CreationDate.Date == today) ?? LastNotificationCount;
            NotesCount = await DbAccessor.Current.Table<Note>().CountAsync();
            AppointmentToDoCount = await DbAccessor.Current.Table<Appointment>()
                .Where(x => x.Status == AppointmentStatus.ToBeConfirmed || x.Status == AppointmentStatus.ToBeCancelled).CountAsync();
            var uploads = MobileUnity.Resolve<UploadService>();
            await uploads.Initialize();
            PendingUploadCount = uploads.Queue.Count(x => x.UploadStatus != UploadStatus.Uploaded);
            ShowUpgrade = await new VersionService().NewVersion() != null;
            return false;
        }

        /// <summary>
        /// Forgets the session and auto-connect; the username stays for the login page.
        /// </summary>
        public static Task Logout() {
            WebServiceBase.Token = null;
            GlobalSettings.Current.Token = null;
            GlobalSettings.Current.AutoConnect = false;
            GlobalSettings.Save();
            return Task.CompletedTask;
        }
    }
}
