using System.Collections.Generic;
using System.Threading.Tasks;
using LannoTix.Interfaces.WebServices;
using LannoTix.Models.Api;
using Mobile.Core.Helpers;

namespace LannoTix.ViewModels.Parameters {
    /// <summary>
    /// The notifications the user's account offers, each on or off, kept on the server.
    /// </summary>
    public class NotificationsParametersViewModel : ViewModelBase {
        private readonly IAccountWebService _service = MobileUnity.Resolve<IAccountWebService>();

        /// <summary>
        /// Null until loaded.
        /// </summary>
        public List<NotificationSetting> Settings { get; private set; }

        public async Task Initialize() {
            Settings = await _service.NotificationSettings();
        }

        /// <summary>
        /// Sends the choices; nothing when they were never loaded.
        /// </summary>
        public async Task<bool> Save() {
            if (Settings == null) {
                return true;
            }

            await _service.SaveNotificationSettings(Settings);
            return _service.IsSuccess;
        }
    }
}
