using System;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.OS;
using Java.Util;
using LannoTix.AndroidSMS.Activities;
using LannoTix.AndroidSMS.Helpers;
using Debug = System.Diagnostics.Debug;

namespace LannoTix.AndroidSMS.Services
{
    /// <summary>
    /// Legacy service started by repeating alarms; each start runs one background sync and SMS
    /// pass.
    /// </summary>
    [Service(Name = "lannotix.androidsms.services.BackgroundService", Exported = false)]
    public class BackgroundService : Service
    {
        public static bool IsLaunched { get; private set; }

        /// <summary>
        /// No binding, just handle started intents.
        /// </summary>
        public override IBinder OnBind(Intent intent)
        {
            return null;
        }

        /// <summary>
        /// Registers the alarms only once per process, because IsLaunched is static and reset only
        /// when the process restarts.
        /// </summary>
        public static void Launch()
        {
            if (IsLaunched)
                return;
            IsLaunched = true;

            // Three alarms at 08:05, 14:05 and 19:05 local time.
            SetAlarm(8);
            SetAlarm(14);
            SetAlarm(19);
        }

        private static void SetAlarm(int hour)
        {
            // The calendar starts from the current time, so an hour already past today gives a
            // trigger in the past, and SetRepeating then fires it right away.
            var calendar = Calendar.GetInstance(Java.Util.TimeZone.Default);
            calendar.Set(CalendarField.HourOfDay, hour);
            calendar.Set(CalendarField.Minute, 5);
            calendar.Set(CalendarField.Second, 0);
            var aIntent = new Intent(Android.App.Application.Context, typeof(BackgroundService));
            var flags = Build.VERSION.SdkInt >= BuildVersionCodes.S ? PendingIntentFlags.Immutable | PendingIntentFlags.UpdateCurrent : PendingIntentFlags.UpdateCurrent;
            // The hour is the request code, so the three alarms do not replace each other.
            var pendingIntent = PendingIntent.GetService(Android.App.Application.Context, hour, aIntent, flags);
            var alarmManager = (AlarmManager)Android.App.Application.Context.GetSystemService(Context.AlarmService);
            alarmManager.SetRepeating(AlarmType.RtcWakeup, calendar.TimeInMillis, AlarmManager.IntervalDay, pendingIntent);
        }

        public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            // Android calls this on the main thread, so the sync runs on a pool thread; BackgroundTask
            // already serialises concurrent runs with its semaphore. The service stops once it ends.
            Task.Run(async () =>
            {
                try
                {
                    var ctsToken = new System.Threading.CancellationTokenSource();
                    await SyncService.BackgroundTask(ctsToken.Token);
                }
                catch (Exception ex)
                {
                    DebugHelper.DebugMessage("Background Exception", $"{ex.GetType()}", false);
                    MainActivity.SendException(ex, "Background service v1");
                }

                StopSelf(startId);
            });

            // Sticky asks the system to restart the service if it is killed.
            return StartCommandResult.Sticky;
        }
    }
}
