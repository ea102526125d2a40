using System.Threading.Tasks;
using LannoTix.Helpers;
using LannoTix.Interfaces;
using LannoTix.Models.Api.Push;
using LannoTix.Models.Local;
using LannoTix.ViewModels.Sync;
using LannoTix.Views.PagesBase;
using LannoTix.Views.Xaml;
using LannoTix.Views.Xaml.HomeView;
using LannoTix.Views.Xaml.SMS;
using Mobile.Core.Helpers;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Xamarin.Forms;

namespace LannoTix.Services
{
    public static class NavigationService
    {
        /// <summary>
        /// Makes home the root page once a user is signed in, and starts the head's background work.
        /// In the SMS app a missing permission shows the permission check first; its "Continuer" comes
        /// back here with permissionsChecked. After a sign-in the device's push token is sent, so the
        /// server pushes to this device for the new session.
        /// </summary>
        public static async Task ToHomePage(PushNotificationDataModel pushData, bool permissionsChecked, bool isSignIn)
        {
            if (isSignIn && GlobalSettings.Current.PushToken != null)
            {
                await PushTokenService.SaveAndSendToken(GlobalSettings.Current.PushToken);
            }

            MobileUnity.Resolve<IServiceManager>()?.StartBackgroundService();
            if (AppConfig.IsSmsApp && !permissionsChecked)
            {
                var permissions = new SmsPermissionCheckViewModel();
                await permissions.VerifyPermission();
                if (!permissions.HasSmsPermission || !permissions.HasReadPhoneStatePermission)
                {
                    Application.Current.MainPage = new NavigationPageBase(new PageWrapper<SmsPermissionCheckView>(new SmsPermissionCheckView(pushData)));
                    return;
                }
            }

            Application.Current.MainPage = new NavigationPageBase(new HomeView(pushData));
        }

        /// <summary>
        /// Asks for the permission unless it is granted already; true when granted.
        /// </summary>
        public static async Task<bool> RequestPermission<T>(Permission permission) where T : BasePermission, new()
        {
            return await CrossPermissions.Current.RequestPermissionAsync<T>() == PermissionStatus.Granted;
        }
    }
}
