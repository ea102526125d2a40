/*
 * Keeps two one-shot alarms alive that drive the background sync and SMS run. One is a daily alarm
 * at a fixed hour that depends on the user's SMS trigger setting. The other is a repeating alarm
 * whose delay depends on the time of day. Launch arms both once per process. After that, each
 * alarm's OnReceive re-arms the next one, then runs SyncService.BackgroundTask on a pool thread
 * while GoAsync keeps the broadcast open.
 */
using System;
using Android.Content;
using Android.App;
using Android.OS;
using LannoTix.Models.Local;
using Java.Util;
using System.Threading.Tasks;
using LannoTix.AndroidSMS.Helpers;
using LannoTix.AndroidSMS.Activities;
using LannoTix.Helpers;
using LannoTix.Services;
using JavaSystem = Java.Lang.JavaSystem;


namespace LannoTix.AndroidSMS.Services
{
    /// <summary>
    /// Both filters lead to the same receiver, and the action tells the daily alarm apart from the
    /// repeating one. The receiver is not exported, so only this app's own intents reach it.
    /// </summary>
    [BroadcastReceiver(Enabled = true, Exported = false)]
    [IntentFilter(new[] { ActionName })]
    [IntentFilter(new[] { DayActionName })]
    public class SmsAlarmReceiver : BroadcastReceiver
    {
        public static bool IsLaunched { get; private set; }
        private const string ActionName = "com.calnotia.monrdvkine.androidsms.ALARM_TRIGGER";
        private const string DayActionName = "com.calnotia.monrdvkine.androidsms.ALARM_TRIGGERDAY";
        // Separate request codes keep the two alarms apart. Scheduling again under the same code
        // with UpdateCurrent replaces the earlier alarm instead of adding another.
        private const int DailyAlarmRequestCode = 1001;
        private const int DynamicAlarmRequestCode = 1002;

        public override void OnReceive(Context context, Intent intent)
        {
            // GoAsync keeps the broadcast open after OnReceive returns, until Finish is called in
            // the finally block.
            var pendingResult = GoAsync();
            Task.Run(async () =>
            {
                try
                {
                    // The process may be started for this alarm alone, so the remembered user's
                    // settings, which set the daily alarm's time, are loaded first, as at boot.
                    await RepoService.Initialize();
                    if (intent?.Action == DayActionName)
                        ScheduleDailyAlarm();
                    // Both alarms are one-shot, so the next dynamic alarm is armed on every
                    // receipt. This happens before the sync, so an exception in the sync does not
                    // break the chain.
                    ScheduleNextLaunch(false);
                    var ctsToken = new System.Threading.CancellationTokenSource();
                    await SyncService.BackgroundTask(ctsToken.Token);
                }
                catch (Exception ex)
                {
                    DebugHelper.DebugMessage("Background Exception", $"{ex.GetType()}", false);
                    MainActivity.SendException(ex, "SmsAlarmReceiver v1");

                }
                finally
                {
                    // Must call finish() so the BroadcastReceiver can be recycled.
                    pendingResult.Finish();
                }
            });
        }

        // Runs only once per process (IsLaunched is static), unless forced to set the alarms again.
        public static void Launch(bool force = false)
        {
            if (IsLaunched && !force)
                return;
            IsLaunched = true;

            ScheduleDailyAlarm();
            ScheduleNextLaunch(true);
        }

        // The morning trigger fires at 08:00:02. Otherwise, including when no user settings are
        // loaded, it fires at 16:30:02. If that time has already passed today, for example at
        // 17:00 in afternoon mode, the alarm moves to tomorrow.
        private static void ScheduleDailyAlarm()
        {
            var calendar = Calendar.Instance;
            calendar.TimeInMillis = JavaSystem.CurrentTimeMillis();
            var userSettings = UserSettings.Current;
            if (userSettings != null && userSettings.MobileSmsTrigger == LannoTix.Models.Enums.MobileSmsTrigger.Morning)
            {
                calendar.Set(CalendarField.HourOfDay, 8);
                calendar.Set(CalendarField.Minute, 0);
                calendar.Set(CalendarField.Second, 2);
            }
            else
            {
                calendar.Set(CalendarField.HourOfDay, 16);
                calendar.Set(CalendarField.Minute, 30);
                calendar.Set(CalendarField.Second, 2);
            }

            if (calendar.TimeInMillis <= JavaSystem.CurrentTimeMillis())
                calendar.Add(CalendarField.DayOfMonth, 1);

            var aIntent = new Intent(Android.App.Application.Context, typeof(SmsAlarmReceiver));
            aIntent.SetAction(DayActionName);

            var flags = GetPendingIntentFlags();
            var pendingIntent = PendingIntent.GetBroadcast(Android.App.Application.Context, DailyAlarmRequestCode, aIntent, flags);
            var alarmManager = (AlarmManager)Android.App.Application.Context.GetSystemService(Context.AlarmService);
            AndroidNotificationService.SetAlarm(alarmManager, calendar.TimeInMillis, pendingIntent, AlarmType.RtcWakeup);
        }

        // Before Android 12, exact alarms need no permission, so this returns true.
        public static bool CanScheduleExactAlarms()
        {
            if (Build.VERSION.SdkInt < BuildVersionCodes.S) // API 31
                return true;

            var alarmManager = (AlarmManager)Android.App.Application.Context.GetSystemService(Context.AlarmService);
            return alarmManager.CanScheduleExactAlarms();
        }

        // Opens the system screen where the user allows this app to use exact alarms. NewTask is
        // needed because the screen starts from the application context, not from an activity.
        // Failures are only logged.
        public static void RequestExactAlarmPermission()
        {
            if (Build.VERSION.SdkInt < BuildVersionCodes.S)
            {
                return;
            }

            try
            {
                var intent = new Intent("android.settings.REQUEST_SCHEDULE_EXACT_ALARM");
                intent.SetData(Android.Net.Uri.Parse("package:" + Android.App.Application.Context.PackageName));
                intent.SetFlags(ActivityFlags.NewTask);
                Android.App.Application.Context.StartActivity(intent);
            }
            catch (Exception ex)
            {
                DebugHelper.DebugMessage("RequestExactAlarmPermission", "Error: " + ex.Message, false);
            }
        }

        private static void ScheduleNextLaunch(bool isFirstLaunch)
        {
            var aIntent = new Intent(Android.App.Application.Context, typeof(SmsAlarmReceiver));
            aIntent.SetAction(ActionName);

            var flags = GetPendingIntentFlags();
            var pendingIntent = PendingIntent.GetBroadcast(Android.App.Application.Context, DynamicAlarmRequestCode, aIntent, flags);
            var alarmManager = (AlarmManager)Android.App.Application.Context.GetSystemService(Context.AlarmService);
            // ElapsedRealtimeWakeup counts from boot, including sleep, so the alarm is an offset
            // from now that wall-clock changes do not move.
            var triggerAtTime = SystemClock.ElapsedRealtime() + GetTimespanToNextLaunch(isFirstLaunch);
            AndroidNotificationService.SetAlarm(alarmManager, triggerAtTime, pendingIntent, AlarmType.ElapsedRealtimeWakeup);
        }

        // From Android 12, a PendingIntent must state its mutability, hence Immutable there.
        private static PendingIntentFlags GetPendingIntentFlags()
        {
            if (Build.VERSION.SdkInt < BuildVersionCodes.S) // API 31
                return PendingIntentFlags.UpdateCurrent;
            return PendingIntentFlags.Immutable | PendingIntentFlags.UpdateCurrent;
        }

        // Returns milliseconds until the next run. The first launch waits 5 s. After that, between
        // 08:00 and 18:59 it waits one hour plus 20 s; from 19:00 it waits until 08:00:20 the next
        // day; before 08:00 it waits until 08:00:20 today. For example, 10:15 gives 3,620,000 ms,
        // and 06:30 gives 5,420,000 ms.
        private static long GetTimespanToNextLaunch(bool isFirstLaunch)
        {
            var now = DateTime.Now;
            var today = now.Date;
            DateTime triggerTime;
            if (isFirstLaunch)
            {
                triggerTime = now.AddSeconds(5);
            }
            else
            {
                if (now.Hour >= 8 && now.Hour < 19)
                    triggerTime = now.AddHours(1);      // In one hour
                else if (now.Hour >= 19)
                    triggerTime = today.AddDays(1).AddHours(8);     // Next day at 8H
                else
                    triggerTime = today.AddHours(8);        // At 8 H

                triggerTime = triggerTime.AddSeconds(20);
            }
            return Convert.ToInt64((triggerTime - now).TotalMilliseconds);
        }
    }
}
