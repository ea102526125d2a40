// Stands in for the WPF head's window: its start (platform, services, app info), then the app on the text screen.
using System.IO;
using LannoTix.Interfaces;
using LannoTix.Models.Api;
using LannoTix.Services;
using Mobile.Core.Helpers;
using Xamarin.Forms;

namespace LannoTix.Host.Wpf
{
    public static class WpfStart
    {
        /// <summary>
        /// The full app (AppConfig.IsSmsApp stays false) on a desktop.
        /// </summary>
        public static void Run(TextReader input, TextWriter output)
        {
            HostPlatform.Init(Device.WPF, TargetIdiom.Desktop);
            // A desktop asks no photo permission; its file dialog gives the photo file LANNOTIX_PHOTO names.
            Xamarin.Essentials.Permissions.Dialog = _ => System.Threading.Tasks.Task.FromResult(true);
            Xamarin.Essentials.MediaPicker.PhotoPath = System.Environment.GetEnvironmentVariable("LANNOTIX_PHOTO");
            AppServices.Register();
            WpfServices.Register();
            var appInfo = (AppConfig)MobileUnity.Resolve<IAppInfo>();
            appInfo.AppType = AppType.Wpf;
            appInfo.Platform = Device.WPF;
            appInfo.VersionName = typeof(AppWpf).Assembly.GetName().Version.ToString(2);
            HostPlatform.Start(() => new AppWpf());
            new Screen(input, output).Run();
        }
    }
}
