/*
 * Declares the device services that each platform head implements: calls, texts, mail, maps, store
 * and settings pages, Facebook, brightness, battery optimisation, cache deletion and exact alarms.
 */
using System.Threading.Tasks;

namespace Mobile.Core.Interfaces
{
    /// <summary>
    /// What the app asks of the device it runs on; each head implements it.
    /// </summary>
    public interface IDeviceApi
    {
        string Version { get; }

        string Platform { get; }

        void Phone(string phoneNumber);

        Task Text(string phoneNumber, string message);

        Task Mail(string recipient, string subject, string body, bool isHtml = false);

        Task Map(string title, string address);

        bool CheckDeviceVersion(int major, int minor);

        Task<bool> OpenSettings();

        void RateApp();

        void RateApp(string packageName);

        Task OpenUrl(string url, bool insideApp = false);

        void LikeFacebookPage(string pageUrl);

        void ShareOnFacebook(string pageUrl);

        Task<bool> OpenNotificationSettings();

        string GetAssetPath();

        float SetBrightness(float brightness);

        bool HasBatteryPage();

        bool IsBatteryOptimized();

        bool DisableBatteryOptimization();

        /// <summary>
        /// Reports success through the return value and any error text through the out parameter.
        /// </summary>
        bool DeleteCache(out string error);

        void SetBatterySetting();

        bool CanScheduleExactAlarms();

        void RequestExactAlarmPermission();
    }
}
