/*
 * A Xamarin.Forms grid that shows permission status and lets the user grant phone-state,
 * exact-alarm, SMS and battery-optimization permissions. Each request button awaits its request,
 * then reruns the view model's VerifyPermission so the shown status refreshes, and opens the app
 * settings when the request returned false. The view model is read from the XAML BindingContext,
 * so it exists only after InitializeComponent. The constructor taking push-notification data shows
 * a Next button that goes to the home page and makes the background-lock page open modally.
 */
using System;
using System.Threading.Tasks;
using Mobile.Core.Helpers;
using Mobile.Core.Interfaces;
using Mobile.Forms.Core.Views.Utils;
using LannoTix.Interfaces;
using LannoTix.Interfaces.Views;
using LannoTix.Models.Api.Push;
using LannoTix.Services;
using LannoTix.ViewModels.Sync;
using LannoTix.Views.PagesBase;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LannoTix.Views.Xaml.SMS
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SmsPermissionCheckView : Grid, IWrappedView
    {
        private SmsPermissionCheckViewModel _checkViewModel;
        private PushNotificationDataModel _pushNotificationDataModel;
        private bool _shouldModal;

        public SmsPermissionCheckView()
        {
            InitializeComponent();
            // The view model is created by the XAML, not here; if BindingContext is not that type
            // the cast throws, and if it is null every later VerifyPermission call fails.
            _checkViewModel = (SmsPermissionCheckViewModel) BindingContext;
            NextButton.IsVisible = false;
        }

        /// <summary>
        /// Chaining to this() runs InitializeComponent and the view-model lookup first, so the
        /// visibility set below overrides the default constructor's hidden Next button.
        /// </summary>
        public SmsPermissionCheckView(PushNotificationDataModel pushNotificationDataModel)
            : this()
        {
            _pushNotificationDataModel = pushNotificationDataModel;
            NextButton.IsVisible = true;
            _shouldModal = true;
        }

        public string Title { get; } = "Vérification des autorisations";

        public async Task OnAppearing()
        {
            await _checkViewModel.VerifyPermission();
        }

        public Task OnDisappearing()
        {
            return Task.FromResult(0);
        }

        private ContentPageBase _parentPage;

        public ContentPageBase ParentPage
        {
            get => _parentPage;
            set
            {
                // Skips PropertyChanged when the same page is assigned again.
                if (Equals(_parentPage, value))
                {
                    return;
                }

                _parentPage = value;
                OnPropertyChanged();
            }
        }

        private async void PhoneStateVerificationButton_OnClicked(object sender, EventArgs e)
        {
            var res = await MobileUnity.Resolve<IDeviceSmsService>().RequestPhoneStatePermission();
            await VerifyPermissions(res);
        }
        
        private async void RequestAlarmButton_OnClicked(object sender, EventArgs e)
        {
            var res = await MobileUnity.Resolve<IDeviceSmsService>().RequestScheduleExactAlarmPermission();
            await VerifyPermissions(res);
        }

        private async void SmsVerificationButton_OnClicked(object sender, EventArgs e)
        {
            var res = await NavigationService.RequestPermission<SmsPermission>(Permission.Sms);
            await VerifyPermissions(res);
        }

        private async void BatteryOptmizationVerificationButton_OnClicked(object sender, EventArgs e)
        {
            var res = await MobileUnity.Resolve<IDeviceSmsService>().RequestIgnoreBatteryOptimizationsPermission();
            await VerifyPermissions(res);
        }

        /// <summary>
        /// The status is refreshed before settings open, so the view reflects the request result
        /// even if the user then leaves for the settings screen.
        /// </summary>
        private async Task VerifyPermissions(bool res)
        {
            await _checkViewModel.VerifyPermission();
            if (!res)
            {
                await MobileUnity.Resolve<IDeviceApi>().OpenSettings();
            }
        }

        /// <summary>
        /// The push data is null only from the default constructor, where this button stays hidden.
        /// </summary>
        private async void NextButton_OnClicked(object sender, EventArgs e)
        {
            await NavigationService.ToHomePage(_pushNotificationDataModel, true, false);
        }

        private async void ExternalLinkToUnblockButton_OnClicked(object sender, EventArgs e)
        {
            // https://dontkillmyapp.com/
            string link = "https://dontkillmyapp.com/";

            // If IAppInfo resolves to null the manufacturer stays null and the generic page opens.
            var manufacturer = MobileUnity
                .Resolve<IAppInfo>()
                ?.Manufacturer;
            if (!string.IsNullOrEmpty(manufacturer))
            {
                //  samsung, 
                // xiaomi
                // huawei
                // wiko
                // asus

                switch (manufacturer.ToLower())
                {
                    case "samsung":
                        link += "samsung#user-solution-title";
                        break;
                    case "xiaomi":
                        link += "xiaomi#user-solution-title";
                        break;
                    case "huawei":
                        link += "huawei#user-solution-title";
                        break;
                    case "wiko":
                        link += "wiko#user-solution-title";
                        break;
                    case "asus":
                        link += "asus#user-solution-title";
                        break;
                }
            }

            await Browser.OpenAsync(link, BrowserLaunchMode.External);
        }

        private async void AskBattery_OnClicked(object sender, EventArgs e)
        {
            // Refreshes the status right after asking to turn off battery optimization for the
            // app.
            MobileUnity.Resolve<IDeviceApi>().DisableBatteryOptimization();
            await _checkViewModel.VerifyPermission();
        }
        
        private void OpenBattery_OnClicked(object sender, EventArgs e)
        {
            // Only opens the battery settings; the status is not refreshed here.
            MobileUnity.Resolve<IDeviceApi>().SetBatterySetting();
        }

        private async void LockInBackgroundButton_OnClicked(object sender, EventArgs e)
        {
            // The tap animation finishes before navigation starts; the modal flag is passed on so
            // the pushed page knows how it was opened.
            await AnimationHelper.TapButtonAnimation(sender);
            if (_shouldModal)
            {
                await Navigation.PushModalAsync(new LockInBackGroundView(_shouldModal));
            }
            else
            {
                await Navigation.PushAsync(new LockInBackGroundView(_shouldModal));
            }
        }
    }
}
