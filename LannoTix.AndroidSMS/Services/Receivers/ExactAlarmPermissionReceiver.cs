/*
 * Handles the Android 12+ broadcast sent when the app's exact-alarm permission changes; on older
 * versions it returns at once. When the permission is now granted and auto-connect with a
 * remembered username is set, it calls SmsAlarmReceiver.Launch(true); otherwise it only logs.
 * GoAsync keeps the broadcast open across the awaited initialization until Finish.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Util;
using LannoTix.Models.Local;
using LannoTix.Services;

namespace LannoTix.AndroidSMS.Services.Receivers
{
    [BroadcastReceiver(Enabled = true, Exported = true)]
    [IntentFilter(new[] { "android.app.action.SCHEDULE_EXACT_ALARM_PERMISSION_STATE_CHANGED" })]
    public class ExactAlarmPermissionReceiver : BroadcastReceiver
    {
        private const string LogTagName = "ExactAlarmPermissionReceiver";

        // As async void, OnReceive returns to the system at the first await; the pending result
        // from GoAsync is what keeps the broadcast alive until then.
        public override async void OnReceive(Context? context, Intent? intent)
        {
            // Exact-alarm permission exists only from Android 12 (API level S), so earlier
            // versions have nothing to act on.
            if (Build.VERSION.SdkInt < BuildVersionCodes.S)
            {
                return;
            }

            Log.Debug(LogTagName, "Exact alarm permission state changed");

            // The process may be started for this broadcast alone, so the remembered user's
            // settings, which set the daily alarm's time, are loaded first, as at boot.
            var pendingResult = GoAsync();
            await RepoService.Initialize();

            if (SmsAlarmReceiver.CanScheduleExactAlarms())
            {
                var settings = GlobalSettings.Current;
                if (settings.AutoConnect && !string.IsNullOrEmpty(settings.LastUsername))
                {
                    Log.Debug(LogTagName, "Permission granted, rescheduling alarms");
                    SmsAlarmReceiver.Launch(true);
                }
                else
                {
                    Log.Debug(LogTagName, "User not logged in, skipping alarm scheduling");
                }
            }
            else
            {
                Log.Debug(LogTagName, "Permission still not granted");
            }

            pendingResult.Finish();
        }
    }
}
