/*
 * Settings panel for phone book synchronisation, hosted inside a ContentPageBase that is handed in
 * through ParentPage. Each picker, switch and button handler forwards to the view model taken from
 * BindingContext, which reports success as a bool. On false, ShowMessage asks the user for
 * contacts access through the parent page's alert and, if the user accepts, opens the device
 * settings.
 */
using System;
using System.Threading.Tasks;
using Mobile.Core.Helpers;
using Mobile.Core.Interfaces;
using Mobile.Forms.Core.Views.Utils;
using LannoTix.Interfaces.Views;
using LannoTix.ViewModels.Parameters;
using LannoTix.Views.PagesBase;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LannoTix.Views.Xaml.Parameters
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PhoneBookParametersView : Grid, IWrappedView
    {
        private readonly PhoneBookParametersViewModel _phoneBookParametersViewModel;
        private ContentPageBase _parentPage;

        public PhoneBookParametersView()
        {
            InitializeComponent();
            // Read after InitializeComponent so that a BindingContext set in the XAML is already
            // in place; a null context leaves the field null, which the picker and toggle handlers
            // check for.
            _phoneBookParametersViewModel = (PhoneBookParametersViewModel) BindingContext;
        }

        public string Title => "Synchronisation des contacts";

        /// <summary>
        /// There is nothing to do on appearing or disappearing, so an already completed task is
        /// returned.
        /// </summary>
        public Task OnAppearing()
        {
            return Task.FromResult(0);
        }

        public Task OnDisappearing()
        {
            return Task.FromResult(0);
        }

        public ContentPageBase ParentPage
        {
            get => _parentPage;
            set
            {
                // Assigning the same page again raises no property change.
                if (Equals(_parentPage, value))
                    return;
                _parentPage = value;
                OnPropertyChanged();
            }
        }

        private async void Picker_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            if (_phoneBookParametersViewModel == null)
                return;
            var result = await _phoneBookParametersViewModel.SetPhoneBookSynchronization();
            if (!result)
            {
                await ShowMessage();
            }
        }

        private async void AddContactsButton_OnClicked(object sender, EventArgs e)
        {
            await AnimationHelper.TapButtonAnimation(sender);
            var result = await _phoneBookParametersViewModel.AddAllContacts();
            if (!result)
                await ShowMessage();
        }

        private async void DeleteContactsButton_OnClicked(object sender, EventArgs e)
        {
            await AnimationHelper.TapButtonAnimation(sender);
            var result = await _phoneBookParametersViewModel.DeleteAllContacts();
            if (!result)
                await ShowMessage();
        }

        private async void IncludePatientWithoutPhone_OnToggled(object sender, ToggledEventArgs e)
        {
            if (_phoneBookParametersViewModel == null)
                return;
            var result = await _phoneBookParametersViewModel.ResetContacts();
            if (!result)
            {
                await ShowMessage();
            }
        }

        private async Task ShowMessage()
        {
            // DisplayAlert yields true only for the accept button, so choosing the close button
            // leaves the settings unopened; ParentPage must be set before any handler reports a
            // failure.
            var res = await ParentPage.DisplayAlert("Autorisation requise",
                "CybeLor a besoin d'avoir accès à vos contacts pour synchroniser les contacts.", "Ouvrir les paramètres", "Fermer");
            if (!res)
                return;
            await MobileUnity.Resolve<IDeviceApi>().OpenSettings();
        }
    }
}
