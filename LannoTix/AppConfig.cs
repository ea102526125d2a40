/*
 * Holds app-wide constants (an email pattern, platform secret key names, the base address, SMS
 * texts, preference keys and limits) plus a static SMS-mode flag, and implements IAppInfo with
 * settable per-instance device and version properties.
 */
using LannoTix.Interfaces;
using LannoTix.Models.Api;

namespace LannoTix
{
    public class AppConfig : IAppInfo
    {
        public const string EffectBaseName = "MRK";

        public const string MailRegex = @"^[a-zA-Z0-9_\.-]+@([a-zA-Z0-9-]+\.)+[a-zA-Z]{2,6}$";
        public const string AppCenterAndroidKey = "APPCENTER_ANDROID_APP_SECRET";
        public const string AppCenterAndroidSmsKey = "APPCENTER_ANDROID_SMS_APP_SECRET";
        public const string AppCenterIosKey = "APPCENTER_IOS_APP_SECRET";

        public const string BaseUrl = @"https://appointments.example/";

        public const string SmsTextIntroduction = @"Bonjour, c'est votre kiné.";
        /// <summary>
        /// A verbatim string, so the literal "%%d" token is kept as written inside the text.
        /// </summary>
        public const string ReminderSmsText = @"Bonjour, c'est votre kiné. Pour rappel, vous avez rendez-vous le %%d. Bonne journée!";
        public const string SuggestionSmsText = @"Bonjour, c'est votre kiné. Pour rappel, vous avez rendez-vous le %%d. Bonne journée!";
        public const string NoPhoneNumberFound = @"Aucun numéro trouvé.";

        public const string ForcetolocalcolorKey = "ForceToLocalColor";
        public const string DontShowWarningKey = "dontShowWarning";
        public const string LaunchCountKey = "launchCount";

        public const int MaxRecurrence = 52;

        public const int RepositoryCacheDelay = 2;
        /// <summary>
        /// Static, so one value is shared by every instance and by IsNotSmsApp.
        /// </summary>
        public static bool IsSmsApp { get; set; }

        public static bool IsNotSmsApp
        {
            get { return !IsSmsApp; }
        }

        #region IAppInfo
        /// <summary>
        /// Plain auto-properties with no validation; string members stay null until assigned.
        /// </summary>
        public AppType AppType { get; set; }
        public string VersionName { get; set; }
        public string DeviceInfo { get; set; }
        public string DeviceUserName { get; set; }
        public string DeviceDomainName { get; set; }
        public string OsVersion { get; set; }
        public string Manufacturer { get; set; }
        public string Platform { get; set; }
        #endregion

    }
}
