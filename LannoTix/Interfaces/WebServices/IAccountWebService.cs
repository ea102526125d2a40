using System.Collections.Generic;
using System.Threading.Tasks;
using LannoTix.Models.Api;
using LannoTix.Models.Local;

namespace LannoTix.Interfaces.WebServices
{
    public interface IAccountWebService : IWebService
    {
        /// <summary>
        /// On success the session token is kept for every later call, and the office's physicians
        /// come back with the signed-in one as Current; null when refused.
        /// </summary>
        Task<OfficePhysicians> SignIn(string username, string password);

        Task SendPushToken(string token);

        Task<List<NotificationSetting>> NotificationSettings();

        Task SaveNotificationSettings(List<NotificationSetting> settings);

        /// <summary>
        /// How this phone sends the reminders (SMS app).
        /// </summary>
        Task SendSmsSettings(UserSettings settings);
    }
}
