/*
 * Puts the emulated phone into a known state for the Android tests. Reset clears what the device
 * recorded, restores its installed apps and the app's static flags, and starts a new process.
 * Start signs a user in through CoreRun and saves reminder settings, then resets, so the new
 * process must reload them. Leave undoes the time zone and service registrations between tests,
 * and At shifts the process clock so local time reads a chosen hour.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.OS;
using AndroidStandIn;
using LannoTix.AndroidSMS.Activities;
using LannoTix.AndroidSMS.Services;
using LannoTix.DataAccessLayer;
using LannoTix.Models.Enums;
using LannoTix.Models.Local;
using LannoTix.Interfaces;
using LannoTix.Tests.Core;
using Mobile.Core.Helpers;
using Mobile.Core.Interfaces;
using Newtonsoft.Json.Linq;
using Plugin.LocalNotifications.Abstractions;
using Permission = Android.Manifest.Permission;

namespace LannoTix.Tests.AndroidSms
{
    /// <summary>The stand-in device with a fresh app process, its clock at a chosen local hour (through TZ).</summary>
    internal static class Phone
    {
        /// <summary>
        /// Snapshot of the installed apps taken when the class is first used; each Reset restores
        /// it, so apps a test adds or removes do not carry over to the next test.
        /// </summary>
        private static readonly Dictionary<string, List<string>> Apps = new(AndroidDevice.Apps);
        /// <summary>
        /// Original TZ value, put back by At(null).
        /// </summary>
        private static readonly string Tz = Environment.GetEnvironmentVariable("TZ");

        public static void At(int? hour)
        {
            // Hours to add to UTC, folded into -12..11. For example, hour 10 at 14 UTC gives ((-4
            // % 24) + 36) % 24 - 12 = -4, and hour 2 at 22 UTC gives 4.
            var offset = ((hour - DateTime.UtcNow.Hour) % 24 + 36) % 24 - 12;
            // Etc/GMT zone names invert the sign, so an offset of -4 becomes Etc/GMT+4; a null
            // hour restores the saved TZ.
            Environment.SetEnvironmentVariable("TZ", hour == null ? Tz : offset == 0 ? "Etc/GMT" : $"Etc/GMT{(offset > 0 ? "-" : "+")}{Math.Abs(offset.Value)}");
            // Drops cached zone data so the next local-time lookup reads the new TZ.
            TimeZoneInfo.ClearCachedData();
        }

        /// <summary>Unsets the head's services, which no other test's platform has.</summary>
        public static void Leave()
        {
            At(null);
            MobileUnity.RegisterInstance<ISmsService>(null);
            MobileUnity.RegisterInstance<IServiceManager>(null);
            MobileUnity.RegisterInstance<IDeviceApi>(null);
            MobileUnity.RegisterInstance<ILocalNotifications>(null);
            MobileUnity.RegisterInstance<IDeviceSmsService>(null);
        }

        /// <summary>A new process (MainApplication.OnCreate, no user settings or session loaded) on a device with nothing granted, set or shown.</summary>
        public static void Reset(BuildVersionCodes sdk = BuildVersionCodes.UpsideDownCake)
        {
            new IList[] { AndroidDevice.Alarms, AndroidDevice.StartedActivities, AndroidDevice.Dialogs, AndroidDevice.Toasts, AndroidDevice.Outbox, AndroidDevice.Sounds }.ToList().ForEach(l => l.Clear());
            new IDictionary[] { AndroidDevice.Notifications, AndroidDevice.Channels, AndroidDevice.Work }.ToList().ForEach(d => d.Clear());
            AndroidDevice.Granted.Clear();
            var apps = Apps.ToList();
            AndroidDevice.Apps.Clear();
            apps.ForEach(a => AndroidDevice.Apps.Add(a.Key, a.Value));
            AndroidDevice.AirplaneMode = AndroidDevice.BatteryExempt = false;
            // The API level is set before the process starts, so startup code sees it.
            Build.VERSION.SdkInt = sdk;
            AndroidDevice.Sims = 1;
            AndroidDevice.App = typeof(MainActivity).Assembly;
            Android.App.Application.Context = null;
            // These statics survive between tests in the shared process; resetting them lets the
            // new process launch the alarm receiver and background service again and load settings
            // anew.
            typeof(SmsAlarmReceiver).GetProperty("IsLaunched").SetValue(null, false);
            typeof(BackgroundService).GetProperty("IsLaunched").SetValue(null, false);
            typeof(UserSettings).GetProperty("Current").SetValue(null, null);
            WebServiceBase.Token = null;
            // Starts the process last, after all device state is set.
            AndroidDevice.StartProcess();
        }

        /// <summary>A remembered, auto-connected user with automatic reminders on, SMS and notifications granted.</summary>
        public static async Task<CoreRun> Start(int hour, Action<JObject> fill = null, MobileSmsTrigger trigger = MobileSmsTrigger.Afternoon)
        {
            At(hour);
            var run = await CoreRun.Start(fill);
            GlobalSettings.Current.AutoConnect = true;
            var settings = UserSettings.Current;
            settings.IsAutoSmsReminderActivated = settings.ShowSmsReminderNotification = true;
            settings.MobileSmsTrigger = trigger;
            settings.Save();
            GlobalSettings.Current.Token = WebServiceBase.Token;
            // Reset clears UserSettings.Current and the token, so the process it starts has to
            // reload the saved settings and the token copied into GlobalSettings.
            Reset();
            // Granted after Reset, because Reset empties the grants.
            AndroidDevice.Granted.UnionWith(new[] { Permission.SendSms, Permission.PostNotifications });
            return run;
        }

        /// <summary>One patient with a mobile and a confirmed appointment at 10:00, <paramref name="days"/> from today.</summary>
        public static void Appointment(JObject store, int days)
        {
            store["patients"] = new JArray(CoreRun.Patient(1, "0611111111"));
            store["appointments"] = new JArray(CoreRun.Appointment(10, 1, DateTime.Today.AddDays(days).AddHours(10)));
        }

        /// <summary>
        /// Throws unless exactly one non-service alarm has this request code.
        /// </summary>
        public static Alarm Alarm(int requestCode) => AndroidDevice.Alarms.Single(a => a.Operation.RequestCode == requestCode && !a.Operation.IsService);
    }
}
