using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content.PM;
using Android.OS;
using LannoTix.AndroidSMS.Dependencies;
using LannoTix.AndroidSMS.Models;
using LannoTix.AndroidSMS.Services;
using LannoTix.Helpers;
using LannoTix.Interfaces;
using LannoTix.Services;
using Mobile.Core.Helpers;
using Mobile.Core.Interfaces;
using Plugin.LocalNotifications.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace LannoTix.AndroidSMS.Activities
{
    [Activity(Label = "LannoTix SMS", Icon = "@drawable/ic_notification", Theme = "@style/MainTheme", MainLauncher = true,
        ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.UiMode | ConfigChanges.ScreenLayout | ConfigChanges.SmallestScreenSize)]
    public class MainActivity : FormsAppCompatActivity
    {
        private TaskCompletionSource<bool> _permissionAnswer;

        /// <summary>
        /// The push channels; a push message names one by its Id, which decides the sound played.
        /// </summary>
        public static IEnumerable<ChannelInfo> ChannelInfos { get; } = new[]
        {
            new ChannelInfo { Id = "high_priority", Name = "Messages importants", Importance = NotificationImportance.High, ResourceId = Resource.Raw.high_priority_ringtone_01 },
            new ChannelInfo { Id = "normal_priority", Name = "Messages", Importance = NotificationImportance.Default, ResourceId = Resource.Raw.normal_priority_ringtone_01 }
        };

        private static string VersionName => typeof(MainActivity).Assembly.GetName().Version.ToString(2);

        /// <summary>
        /// Called on every start and background run; registering again replaces the same registrations.
        /// </summary>
        public static void RegisterServices()
        {
            MobileUnity.Register<IDeviceApi, AndroidDeviceApi>();
            MobileUnity.Register<ILocalNotifications, AndroidNotificationService>();
            MobileUnity.Register<ISmsService, SyncService>();
            MobileUnity.Register<IDeviceSmsService, AndroidSmsService>();
            MobileUnity.Register<IServiceManager, ServiceManagerImplementation>();
            AppServices.Register();
            var appInfo = (AppConfig)MobileUnity.Resolve<IAppInfo>();
            appInfo.VersionName = VersionName;
            appInfo.Manufacturer = Xamarin.Essentials.DeviceInfo.Manufacturer;
        }

        /// <summary>
        /// Reports to the server (api/error) with the source in the message; kept for the next report when it
        /// cannot be reached.
        /// </summary>
        public static Task SendException(Exception exception, string source)
        {
            return LogHelper.ReportErrorOrSave(new Exception(source, exception));
        }

        /// <summary>
        /// The alarms, the worker and the legacy service are started by the start flow once a user is signed in
        /// (IServiceManager), when the user's settings that set the alarm times are loaded.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            AndroidDeviceApi.SetAppId(PackageName, PackageManager, VersionName);
            RegisterServices();
            foreach (var channelInfo in ChannelInfos)
            {
                AndroidNotificationService.GetOrCreateChannel(channelInfo);
            }
            AppConfig.IsSmsApp = true;
            Forms.Init(this, savedInstanceState);
            LoadApplication(new AppWpf());
        }

        /// <summary>
        /// Shows the system dialog; the task ends with the user's answer, true when all are granted.
        /// </summary>
        public Task<bool> RequestPermissionsAsync(params string[] permissions)
        {
            _permissionAnswer = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            RequestPermissions(permissions, 1);
            return _permissionAnswer.Task;
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            _permissionAnswer?.TrySetResult(grantResults.All(x => x == Permission.Granted));
        }
    }
}
