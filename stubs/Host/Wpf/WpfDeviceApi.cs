// Stands in for the WPF head's IDeviceApi: what it would hand to Windows (dialer, browser, store...) is printed on the screen.
using System;
using System.Threading.Tasks;
using Mobile.Core.Interfaces;

namespace LannoTix.Host.Wpf
{
    public class WpfDeviceApi : IDeviceApi
    {
        public string Version => Environment.OSVersion.Version.ToString();

        public string Platform => "WPF";

        public void Phone(string phoneNumber) => Show("appelle " + phoneNumber);

        public Task Text(string phoneNumber, string message) => Done("SMS à " + phoneNumber + " : " + message);

        public Task Mail(string recipient, string subject, string body, bool isHtml = false) => Done($"mail à {recipient} : {subject}");

        public Task Map(string title, string address) => Done($"plan : {title}, {address}");

        public bool CheckDeviceVersion(int major, int minor) => Environment.OSVersion.Version >= new Version(major, minor);

        public Task<bool> OpenSettings() => Done("paramètres de l'application", true);

        public void RateApp() => Show("store : page de l'application");

        public void RateApp(string packageName) => Show("store : " + packageName);

        public Task OpenUrl(string url, bool insideApp = false) => Done("ouvre " + url);

        public void LikeFacebookPage(string pageUrl) => Show("ouvre " + pageUrl);

        public void ShareOnFacebook(string pageUrl) => Show("partage " + pageUrl);

        public Task<bool> OpenNotificationSettings() => Done("paramètres des notifications", true);

        public string GetAssetPath() => AppContext.BaseDirectory;

        public float SetBrightness(float brightness) => brightness;

        /// <summary>
        /// A PC has no battery optimisation nor exact-alarm restriction.
        /// </summary>
        public bool HasBatteryPage() => false;

        public bool IsBatteryOptimized() => false;

        public bool DisableBatteryOptimization() => true;

        public bool DeleteCache(out string error)
        {
            error = null;
            return true;
        }

        public void SetBatterySetting()
        {
        }

        public bool CanScheduleExactAlarms() => true;

        public void RequestExactAlarmPermission()
        {
        }

        private static void Show(string what) => Console.WriteLine($"[{what}]");

        private static Task<bool> Done(string what, bool result = true)
        {
            Show(what);
            return Task.FromResult(result);
        }
    }
}
