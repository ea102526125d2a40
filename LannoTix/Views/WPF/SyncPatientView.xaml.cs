using System.ComponentModel;
using System.Threading.Tasks;
using LannoTix.Interfaces.Views;
using LannoTix.ViewModels.Sync;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Mobile.Forms.Core.Views.Utils;
using LannoTix.Views.PagesBase;

namespace LannoTix.Views.WPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SyncPatientView : Grid, IWrappedView
    {
        private readonly SyncPatientViewModel _syncPatientViewModel;
        private ContentPageBase _parentPage;

        public SyncPatientView()
        {
            InitializeComponent();

            // InitializeComponent must run first, because the view model is the BindingContext
            // that the XAML sets; the cast and the subscription below both depend on it.
            _syncPatientViewModel = (SyncPatientViewModel) BindingContext;

            _syncPatientViewModel.PropertyChanged += SyncPatientViewModelOnPropertyChanged;
        }

        public string Title => "Synchronisation des patients";

        public async Task OnAppearing()
        {
            // Runs every time the hosting page appears, so the view model is initialized again on
            // each return to this view, not just once.
            await _syncPatientViewModel.Initialize();
        }

        public Task OnDisappearing()
        {
            // There is nothing to tear down, so this returns an already completed task.
            return Task.FromResult(0);
        }

        public ContentPageBase ParentPage
        {
            get => _parentPage;
            set
            {
                // Assigning the same page again raises no change notification.
                if (Equals(_parentPage, value)) return;

                _parentPage = value;
                OnPropertyChanged();
            }
        }
        
        // Animation for progress bar in linked in Xaml as data trigger doesn't work
        private async void SyncPatientViewModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only Progress changes drive the bar: each change animates it from its current value
            // to the new Progress over 500 ms at constant speed.
            if (e.PropertyName == nameof(_syncPatientViewModel.Progress))
            {
                await ProgressBar.ProgressTo(_syncPatientViewModel.Progress, 500, Easing.Linear);
            }
        }

        private async void VerifyPatients_OnClick(object sender, System.EventArgs e)
        {
            // The tap animation finishes before verification starts, so the user sees the press
            // before any work begins.
            await AnimationHelper.TapButtonAnimation(sender);
            await _syncPatientViewModel.VerifyPatient();
        }
        
        private async void SendPatients_OnClick(object sender, System.EventArgs e)
        {
            await AnimationHelper.TapButtonAnimation(sender);
            await _syncPatientViewModel.Send();
        }
        
        private async void ToggleNew_OnClicked(object sender, System.EventArgs e)
        {
            await AnimationHelper.TapButtonAnimation(sender);
            // Toggling is synchronous, so nothing is awaited after the animation.
            _syncPatientViewModel.ToggleNew();
        }
        
        private async void ToggleUpdated_OnClicked(object sender, System.EventArgs e)
        {
            await AnimationHelper.TapButtonAnimation(sender);
            _syncPatientViewModel.ToggleUpdated();
        }

        private void Picker_OnSelectedIndexChanged(object sender, System.EventArgs e)
        {
            // A picker selection calls the same ToggleUpdated as the toggle button, but without
            // the tap animation.
            _syncPatientViewModel.ToggleUpdated();
        }
    }
}
