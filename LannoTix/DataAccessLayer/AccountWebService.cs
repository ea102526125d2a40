/*
 * Calls the account endpoints: sign-in, push token, notification settings and SMS settings. Each
 * is a Get or Post on an ApiAccessPoint value.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using LannoTix.Interfaces.WebServices;
using LannoTix.Models.Api;
using LannoTix.Models.Local;
using Newtonsoft.Json.Linq;

namespace LannoTix.DataAccessLayer
{
    public class AccountWebService : WebServiceBase, IAccountWebService
    {
        public async Task<OfficePhysicians> SignIn(string username, string password)
        {
            var response = await Post<JObject>(ApiAccessPoint.Account, new { Username = username, Password = password });
            // IsSuccess is read after the Post, so a failed sign-in returns null without touching
            // Token.
            if (!IsSuccess)
                return null;
            // The Token is taken from the same JSON before that JSON is mapped to
            // OfficePhysicians.
            Token = (string)response["Token"];
            return response.ToObject<OfficePhysicians>();
        }

        public Task SendPushToken(string token) => Post<object>(ApiAccessPoint.PushToken, new { Token = token });

        public Task<List<NotificationSetting>> NotificationSettings() => Get<List<NotificationSetting>>(ApiAccessPoint.NotificationSettings);

        public Task SaveNotificationSettings(List<NotificationSetting> settings) => Post<object>(ApiAccessPoint.NotificationSettings, settings);

        /// <summary>
        /// Only these UserSettings properties are sent, each under its own property name.
        /// </summary>
        public Task SendSmsSettings(UserSettings s) => Post<object>(ApiAccessPoint.SmsSettings, new
        {
            s.IsAutoSmsReminderActivated, s.MobileSmsTrigger, s.SendSmsForNotConfirmed, s.ExcludeHome, s.SendOfficeReminder, s.SimMappingJson,
            s.DelayBetweenSms, s.SplitSmsBulk, s.SmsBulkLength, s.UseMorphing, s.MorphingTailText, s.IsCustomSmsReminderText, s.CustomSmsReminderText,
            s.IsCustomSmsBillReminderProposalText, s.CustomSmsBillReminderText
        });
    }
}
