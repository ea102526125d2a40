using LannoTix.Interfaces;
using Mobile.Core.Helpers;
using Xamarin.Forms;

namespace LannoTix.ViewModels.Parameters {
    /// <summary>
    /// The settings menu (ParametersView on phones, WpfParametersView elsewhere).
    /// </summary>
    public class ParametersViewModel : ViewModelBase {
        private string _message;

        public string Version => MobileUnity.Resolve<IAppInfo>()?.VersionName;

        /// <summary>
        /// The agenda notifications are those of the full app.
        /// </summary>
        public bool ShowNotificationParameters => AppConfig.IsNotSmsApp;

        /// <summary>
        /// Both apps send SMS: the reminders in the SMS app, the texts the user writes in the other.
        /// </summary>
        public bool ShowSMSParameters => true;

        public string SmsParameterName => AppConfig.IsSmsApp ? "Rappels SMS" : "SMS";

        /// <summary>
        /// The practice software runs on the practice's computer.
        /// </summary>
        public bool ShowSyncParameters => Device.RuntimePlatform == Device.WPF;

        public string Message {
            get => _message;
            set => Set(ref _message, value);
        }
    }
}
