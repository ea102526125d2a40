using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using LannoTix.Interfaces.WebServices;
using LannoTix.Models.Api;
using Mobile.Core.Helpers;
using Mobile.Core.Models.Api;
using Xamarin.Forms;

namespace LannoTix.ViewModels {
    /// <summary>
    /// The server's notifications, newest first, a page at a time as the list scrolls.
    /// </summary>
    public class NotificationsViewModel : ViewModelBase {
        private const int PageSize = 20;
        private bool _hasMore;
        private bool _isLoading;

        public NotificationsViewModel() {
            RefreshCommand = new Command(async () => await Initialize());
        }

        public ObservableCollection<Notification> Notifications { get; } = new ObservableCollection<Notification>();

        public ICommand RefreshCommand { get; }

        /// <summary>
        /// Starts again from the first page.
        /// </summary>
        public async Task Initialize() {
            Notifications.Clear();
            _hasMore = true;
            await LoadMoreNotifications();
        }

        /// <summary>
        /// A short page means the server has no more; a load already running is not doubled.
        /// </summary>
        public async Task LoadMoreNotifications() {
            if (!_hasMore || _isLoading) {
                return;
            }

            _isLoading = true;
            var page = await MobileUnity.Resolve<INotificationWebService>().Notifications(Notifications.Count, PageSize);
            _isLoading = false;
            IsRefreshing = false;
            if (page == null) {
                MessageBox.SetMessage(MessageType.Error, "Les notifications n'ont pas pu être chargées.");
                return;
            }

            page.ForEach(Notifications.Add);
            _hasMore = page.Count == PageSize;
        }
    }
}
