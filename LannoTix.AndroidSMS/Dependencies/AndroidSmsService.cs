using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Telephony;
using LannoTix.AndroidSMS.Activities;
using LannoTix.AndroidSMS.Services;
using LannoTix.AndroidSMS.Services.Receivers;
using LannoTix.Interfaces;
using Plugin.CurrentActivity;

namespace LannoTix.AndroidSMS.Dependencies
{
    /// <summary>
    /// Sends through SmsManager, by the phone's subscriptions (its SIMs); the radio's result for each SMS goes to SmsSentBroadcastReceiver.
    /// </summary>
    public class AndroidSmsService : IDeviceSmsService
    {
        public bool CanSendSms() => true;

        public Task<bool> RequestSmsPermission() => Request(Android.Manifest.Permission.SendSms);

        public List<string> SimNames() => Subscriptions().Select(x => x.DisplayName).ToList();

        /// <summary>
        /// A SIM the phone no longer has sends through the default one.
        /// </summary>
        public void SendSms(string phone, string text, int sim)
        {
            var context = Application.Context;
            var sentIntent = PendingIntent.GetBroadcast(context, 0, new Intent(context, typeof(SmsSentBroadcastReceiver)), PendingIntentFlags.Immutable);
            var subscription = Subscriptions().ElementAtOrDefault(sim - 1);
            (subscription == null ? SmsManager.Default : SmsManager.GetSmsManagerForSubscriptionId(subscription.SubscriptionId)).SendTextMessage(phone, null, text, sentIntent, null);
        }

        private static IList<SubscriptionInfo> Subscriptions() => SubscriptionManager.From(Application.Context).ActiveSubscriptionInfoList ?? new List<SubscriptionInfo>();

        /// <summary>
        /// From Android 13 notifications need a permission, asked for here when missing.
        /// </summary>
        public Task<bool> HasNotificationPermission() =>
            Build.VERSION.SdkInt < BuildVersionCodes.Tiramisu ? Task.FromResult(true) : Request(Android.Manifest.Permission.PostNotifications);

        public Task<bool> RequestPhoneStatePermission() => Request(Android.Manifest.Permission.ReadPhoneState);

        /// <summary>
        /// The system screen answers later, through ExactAlarmPermissionReceiver; false until then.
        /// </summary>
        public Task<bool> RequestScheduleExactAlarmPermission()
        {
            if (!SmsAlarmReceiver.CanScheduleExactAlarms())
                SmsAlarmReceiver.RequestExactAlarmPermission();
            return Task.FromResult(SmsAlarmReceiver.CanScheduleExactAlarms());
        }

        public Task<bool> RequestIgnoreBatteryOptimizationsPermission() => Task.FromResult(new AndroidDeviceApi().DisableBatteryOptimization());

        /// <summary>
        /// A granted permission answers at once; otherwise the running activity shows the system dialog.
        /// </summary>
        private static Task<bool> Request(string permission)
        {
            if (Application.Context.CheckSelfPermission(permission) == Permission.Granted)
                return Task.FromResult(true);
            return CrossCurrentActivity.Current.Activity is MainActivity activity ? activity.RequestPermissionsAsync(permission) : Task.FromResult(false);
        }
    }
}
