/*
 * Code-behind for the settings page, which routes each tapped item to its sub-settings page, most
 * of them wrapped in PageWrapper on the navigation stack. Opening the page marks the application
 * as configured and saves that flag. Resynchronization opens as a modal page, and the
 * notifications entry goes to one of two pages depending on whether notification permission is
 * granted. Every fifth tap on the version label flips the persisted developer-mode flag.
 */
using System;
using Mobile.Core.Helpers;
using Mobile.Core.Interfaces;
using LannoTix.Interfaces;
using LannoTix.Models.Local;
using LannoTix.ViewModels.Parameters;
using LannoTix.Views.Xaml.Parameters;
using LannoTix.Views.Xaml.SMS;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LannoTix.Views.Xaml
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ParametersView : ContentPage
    {
        private readonly ParametersViewModel _parametersViewModel;
        private int VersionTapCount;

        public ParametersView(bool isNewVersion = false)
        {
            this.InitializeComponent();
            NewVersionWarning.IsVisible = isNewVersion;
            // The cast expects InitializeComponent to have set a ParametersViewModel as
            // BindingContext from the XAML, so it has to come after that call.
            _parametersViewModel = (ParametersViewModel)BindingContext;
            // The contact item is flagged as new only while the time from the resolved date
            // service is before a fixed cutoff.
            if (MobileUnity.Resolve<IDateTimeService>().Now < new DateTime(2023, 7, 31))
            {
                ContactMenuItem.IsNew = true;
            }
        }

        protected override void OnAppearing()
        {
            //on considère que si l'utilisateur à accès au paramètres, il a passer la page de synchro initiale
            UserSettings.Current.HasConfiguredApplication = true;
            // Saved straight away so the flag survives even if the app closes while on this page.
            UserSettings.Current.Save();
            base.OnAppearing();
        }

        private async void ResyncButton_OnClicked(object sender, EventArgs e)
        {
            var page = new SynchronizationView(false);
            await Navigation.PushModalAsync(page);
        }

        private async void ValidateButton_OnClicked(object sender, EventArgs e)
        {
            await Navigation.PopAsync();
        }

        private async void AgendaItem_OnTapped(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new PageWrapper<AgendaParametersView>());
        }

        private async void SmsItem_OnTapped(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new PageWrapper<SmsParametersView>());
        }

        private async void PhoneBookItem_OnTapped(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new PageWrapper<PhoneBookParametersView>());
        }

        private async void NotificationsItem_OnTapped(object sender, EventArgs e)
        {
            // ConfigureAwait(true) resumes on the captured context, which the navigation push that
            // follows relies on.
            var hasNotifPermission = await MobileUnity.Resolve<IDeviceSmsService>().HasNotificationPermission().ConfigureAwait(true);
            if (hasNotifPermission)
            {
                await Navigation.PushAsync(new PageWrapper<NotificationsParametersView>());
            }
            else
            {
                // When permission is missing, the activation page is pushed as an explicit
                // instance built with false.
                await Navigation.PushAsync(new PageWrapper<ActivatePushNotificationsView>(new ActivatePushNotificationsView(false)));
            }
        }

        private async void PermissionItem_OnTapped(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new PageWrapper<SmsPermissionCheckView>());
        }

        private void VersionTapGestureRecognizer_OnTapped(object sender, EventArgs e)
        {
            VersionTapCount++;
            // The counter is never reset, so taps 5, 10, 15 and so on each flip the flag: from
            // off, tap 5 enables it and tap 10 disables it.
            if (VersionTapCount % 5 == 0)
            {
                UserSettings.Current.IsDevelopper = !UserSettings.Current.IsDevelopper;
                UserSettings.Current.Save();
                // The label's version text is replaced by this status message and is not restored
                // here.
                VersionLabel.Text = UserSettings.Current.IsDevelopper ? "Mode développeur activé" : "Mode développeur désactivé";
            }
        }
    }
}
