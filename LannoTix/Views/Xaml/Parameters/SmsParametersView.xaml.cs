/*
 * Shows the SMS settings screen as a scrollable view that a host page wraps. The view model comes
 * from the XAML binding context. It is loaded when the view appears, saved when it disappears, and
 * in the SMS app also sent. Switch toggles and the help button forward to the view model or to
 * navigation.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using LannoTix.Interfaces.Views;
using LannoTix.ViewModels.Parameters;
using LannoTix.Views.PagesBase;
using LannoTix.Views.Xaml.Reminders;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LannoTix.Views.Xaml.Parameters
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SmsParametersView : ScrollView, IWrappedView
    {
        private readonly SmsParametersViewModel _smsParametersViewModel;
        private ContentPageBase _parentPage;

        public SmsParametersView ()
        {
            InitializeComponent ();
            // This must follow InitializeComponent, because the XAML sets the BindingContext
            // there. The direct cast throws if the context is some other type.
            _smsParametersViewModel = (SmsParametersViewModel) BindingContext;
            SmsReminderCheckBox.Text = AppConfig.IsSmsApp
                    ? "Configurer le texte du sms de rappel de rendez-vous"
                    : "Configurer le texte par défaut du sms"
                ;
        }
        public string Title { get; } = "Paramètres SMS";

        public async Task OnAppearing()
        {
            await _smsParametersViewModel.Initialize();
        }

        public async Task OnDisappearing()
        {
            // Settings are saved before Send is awaited. Send runs only when AppConfig.IsSmsApp is
            // true.
            _smsParametersViewModel.SaveSettings();
            if (AppConfig.IsSmsApp)
            {
                await _smsParametersViewModel.Send();
            }
        }
        
        
        public ContentPageBase ParentPage
        {
            get => _parentPage;
            set
            {
                // Assigning the same page again returns early, so PropertyChanged is raised only
                // on a real change.
                if (Equals(_parentPage, value))
                {
                    return;
                }
                _parentPage = value;
                OnPropertyChanged();
            }
        }

        #region event handlers
        
        /// <summary>
        /// Shared by three check boxes (automatic reminders, home exclusion, office reminders).
        /// Each one calls ActivateAutomaticReminders with the automatic-reminder flag, not its
        /// own new state.
        /// </summary>
        private async void Switch_OnToggled(object sender, ToggledEventArgs e)
        {
            // Reads BindingContext instead of the cached field, so it uses whatever context is
            // current. It does nothing if that context is not an SmsParametersViewModel.
            if (BindingContext is SmsParametersViewModel viewModel)
            {
                await viewModel.ActivateAutomaticReminders(viewModel.IsAutoSmsReminderActivated);
            }
        }

        
        private async void ReminderHelpButton_OnClicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new SmsLogsView(true));
        }


        #endregion
        
    }
}
