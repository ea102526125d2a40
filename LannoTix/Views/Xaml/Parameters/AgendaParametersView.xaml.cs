/*
 * Scrolling view hosted in a parent page that sets its Office sync toggle from user settings on
 * appearing and asks its view model to verify on disappearing; tapping the sync option opens a
 * modal warning view, guarded against repeated taps.
 */
using System.Threading.Tasks;
using Mobile.Core.Views.Materials;
using LannoTix.Extensions;
using LannoTix.Interfaces.Views;
using LannoTix.ViewModels.Parameters;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LannoTix.Views.Xaml.Parameters
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AgendaParametersView : ScrollView, IWrappedView
    {
        /// <summary>
        /// Stays true while the warning modal is being pushed, so taps arriving meanwhile do
        /// nothing.
        /// </summary>
        private bool _lock;

        public AgendaParametersView()
        {
            InitializeComponent();
        }

        public Task OnDisappearing()
        {
            ((AgendaParametersViewModel)BindingContext).Verify();
            return Task.FromResult(0);
        }

        private Views.PagesBase.ContentPageBase _parentPage;

        public Views.PagesBase.ContentPageBase ParentPage
        {
            get => _parentPage;
            set
            {
                // Assigning the same page again raises no change notification.
                if (Equals(_parentPage, value))
                {
                    return;
                }
                _parentPage = value;
                OnPropertyChanged();
            }
        }

        public string Title => @"Paramètres de l'agenda";

        public Task OnAppearing()
        {
            // Read again on each appearance, so the toggle shows the saved setting rather than its
            // previous state.
            OfficeSyncCheckBox.IsToggled = Models.Local.UserSettings.Current.SyncOffice;
            return Task.FromResult(0);
        }

        private async void OfficeSync_OnTapped(object sender, System.EventArgs eventArgs)
        {

            if (_lock)
                return;

            _lock = true;

            await Navigation.PushModalAsync(new SyncWarningView());

            // Released once the push completes, not when the modal is closed.
            _lock = false;
        }
    }
}
