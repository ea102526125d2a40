// Stands in for Android.App: app components, PendingIntent, alarms, notifications and dialogs, kept on the device (AndroidStandIn.AndroidDevice).
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.PM;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using AndroidStandIn;

namespace Android.App
{
    public enum Result { Canceled = 0, FirstUser = 1, Ok = -1 }
    public enum StartCommandResult { Sticky = 1, NotSticky = 2 }
    [Flags] public enum StartCommandFlags { Redelivery = 1 }
    [Flags] public enum PendingIntentFlags { Mutable = 0x02000000, Immutable = 0x04000000, UpdateCurrent = 0x08000000 }
    public enum AlarmType { RtcWakeup = 0, Rtc = 1, ElapsedRealtimeWakeup = 2, ElapsedRealtime = 3 }
    public enum NotificationPriority { Low = -1, Default = 0, High = 1 }
    public enum NotificationImportance { None = 0, Min = 1, Low = 2, Default = 3, High = 4, Max = 5 }

    public class Application : Context
    {
        public Application() { }
        protected Application(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public static Context Context { get; set; }

        public virtual void OnCreate() { }
    }

    public class Activity : Context
    {
        public Window Window { get; } = new();

        protected internal virtual void OnCreate(Bundle savedInstanceState) { }

        /// <summary>Shows the system dialog; the host answers it (AndroidDevice.AnswerPermissions).</summary>
        public void RequestPermissions(string[] permissions, int requestCode) => AndroidDevice.Add(AndroidDevice.PermissionRequests, (this, permissions, requestCode));

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) { }
    }

    public abstract class Service : Context
    {
        public abstract IBinder OnBind(Intent intent);
        public virtual StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId) => StartCommandResult.Sticky;

        internal int LastStartId;

        /// <summary>As on Android, the service stops only if <paramref name="startId"/> is its latest start.</summary>
        public void StopSelf(int startId)
        {
            lock (AndroidDevice.Services)
                if (startId == LastStartId && AndroidDevice.Services.Remove(GetType()))
                    Log.Debug("ActivityManager", $"{GetType().Name} stopped");
        }
    }

    /// <summary>As on Android, the same kind, request code and intent (extras aside) give the same token, so its alarm replaces the earlier one.</summary>
    public sealed class PendingIntent : Java.Lang.Object
    {
        private static readonly Dictionary<string, PendingIntent> Tokens = new();

        public bool IsService;
        public int RequestCode;
        public Intent Intent;

        public static PendingIntent GetBroadcast(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => Get(false, requestCode, intent, flags);
        public static PendingIntent GetService(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => Get(true, requestCode, intent, flags);

        private static PendingIntent Get(bool isService, int requestCode, Intent intent, PendingIntentFlags flags)
        {
            // The app targets a recent API level, so from S the mutability must be stated.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.S && (flags & (PendingIntentFlags.Immutable | PendingIntentFlags.Mutable)) == 0)
                throw new ArgumentException("Targeting S+ (version 31 and above) requires that one of FLAG_IMMUTABLE or FLAG_MUTABLE be specified when creating a PendingIntent.");
            // Tokens match on kind, request code, action, data and component. Android's
            // Intent.filterEquals also compares type, package and categories, so intents that
            // differ only there share one token here but not on Android.
            var key = $"{isService}|{requestCode}|{intent.Action}|{intent.Data}|{intent.Component}";
            lock (Tokens)
            {
                if (!Tokens.TryGetValue(key, out var token))
                    Tokens[key] = token = new PendingIntent { IsService = isService, RequestCode = requestCode, Intent = intent };
                else if (flags.HasFlag(PendingIntentFlags.UpdateCurrent))
                    token.Intent = intent;
                return token;
            }
        }
    }

    public class AlarmManager : Java.Lang.Object
    {
        public const long IntervalDay = 86400000;

        public bool CanScheduleExactAlarms() => Build.VERSION.SdkInt < BuildVersionCodes.S || AndroidDevice.Granted.Contains(Manifest.Permission.ScheduleExactAlarm);

        public void Set(AlarmType type, long triggerAtMillis, PendingIntent operation) => Add(type, triggerAtMillis, 0, false, false, operation);
        public void SetExact(AlarmType type, long triggerAtMillis, PendingIntent operation) => Add(type, triggerAtMillis, 0, true, false, operation);
        public void SetAndAllowWhileIdle(AlarmType type, long triggerAtMillis, PendingIntent operation) => Add(type, triggerAtMillis, 0, false, true, operation);
        public void SetExactAndAllowWhileIdle(AlarmType type, long triggerAtMillis, PendingIntent operation) => Add(type, triggerAtMillis, 0, true, true, operation);
        public void SetRepeating(AlarmType type, long triggerAtMillis, long intervalMillis, PendingIntent operation) => Add(type, triggerAtMillis, intervalMillis, false, false, operation);

        private void Add(AlarmType type, long triggerAt, long interval, bool exact, bool whileIdle, PendingIntent operation)
        {
            if (exact && !CanScheduleExactAlarms())
                throw new Java.Lang.SecurityException("Caller needs to hold android.permission.SCHEDULE_EXACT_ALARM to set exact alarms.");
            lock (AndroidDevice.Alarms)
            {
                AndroidDevice.Alarms.RemoveAll(a => a.Operation == operation);
                AndroidDevice.Alarms.Add(new Alarm { Type = type, TriggerAt = triggerAt, Interval = interval, Exact = exact, WhileIdle = whileIdle, Operation = operation });
            }
        }
    }

    public class Notification : Java.Lang.Object
    {
        public string ChannelId, Title, Text;
        public int Number, SmallIcon, Priority;
        public bool AutoCancel;

        public override string ToString() => $"[{ChannelId}] {Title}: {Text}";

        public class Builder : Java.Lang.Object
        {
            private readonly Notification _n = new();

            public Builder(Context context, string channelId = null) => _n.ChannelId = channelId;

            public Builder SetPriority(int priority) { _n.Priority = priority; return this; }
            public Builder SetAutoCancel(bool autoCancel) { _n.AutoCancel = autoCancel; return this; }
            public Builder SetContentTitle(string title) { _n.Title = title; return this; }
            public Builder SetContentText(string text) { _n.Text = text; return this; }
            public Builder SetNumber(int number) { _n.Number = number; return this; }
            public Builder SetSmallIcon(int icon) { _n.SmallIcon = icon; return this; }
            public Notification Build() => _n;
        }
    }

    public class NotificationChannel(string id, string name, NotificationImportance importance) : Java.Lang.Object
    {
        public string Id = id, Name = name;
        public NotificationImportance Importance = importance;
        public bool Lights, Vibration;
        public Android.Net.Uri Sound;
        public AudioAttributes AudioAttributes;

        public void EnableLights(bool lights) => Lights = lights;
        public void EnableVibration(bool vibration) => Vibration = vibration;
        public void SetSound(Android.Net.Uri sound, AudioAttributes audioAttributes) => (Sound, AudioAttributes) = (sound, audioAttributes);
    }

    public class NotificationManager : Java.Lang.Object
    {
        public void Notify(int id, Notification notification)
        {
            // As on Android: from 13 nothing shows without the permission, from 8 nothing shows without its channel.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.Tiramisu && !AndroidDevice.Granted.Contains(Manifest.Permission.PostNotifications))
                Log.Debug("NotificationService", $"Suppressing notification {id}: POST_NOTIFICATIONS not granted");
            else if (Build.VERSION.SdkInt >= BuildVersionCodes.O && GetNotificationChannel(notification.ChannelId ?? "") == null)
                Log.Debug("NotificationService", $"No Channel found for id={id}, channelId={notification.ChannelId}");
            else
                lock (AndroidDevice.Notifications)
                    AndroidDevice.Notifications[id] = notification;
        }

        public void Cancel(int id)
        {
            lock (AndroidDevice.Notifications)
                AndroidDevice.Notifications.Remove(id);
        }

        public NotificationChannel GetNotificationChannel(string channelId)
        {
            lock (AndroidDevice.Channels)
                return AndroidDevice.Channels.GetValueOrDefault(channelId);
        }

        /// <summary>Creating an existing channel again only renames it; its importance and sound stay.</summary>
        public void CreateNotificationChannel(NotificationChannel channel)
        {
            lock (AndroidDevice.Channels)
                if (AndroidDevice.Channels.TryGetValue(channel.Id, out var existing))
                    existing.Name = channel.Name;
                else
                    AndroidDevice.Channels[channel.Id] = channel;
        }
    }

    public class AlertDialog : Java.Lang.Object
    {
        public string Title, Message, PositiveText;

        public class Builder(Context context) : Java.Lang.Object
        {
            private readonly AlertDialog _d = new();

            public Builder SetTitle(string title) { _d.Title = title; return this; }
            public Builder SetMessage(string message) { _d.Message = message; return this; }
            /// <summary>
            /// The click handler is dropped, unlike on Android, which calls it when the button is
            /// pressed; nothing in this stub can press it.
            /// </summary>
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { _d.PositiveText = text; return this; }

            public AlertDialog Show()
            {
                if (context is not Activity)
                    throw new AndroidRuntimeException("Unable to add window -- token null is not valid; is your activity running?");
                AndroidDevice.Add(AndroidDevice.Dialogs, _d);
                return _d;
            }
        }
    }

    [AttributeUsage(AttributeTargets.Class)] public sealed class ApplicationAttribute : Attribute { public string Label, Icon; }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ServiceAttribute : Attribute { public string Name; public bool Exported; }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label, Icon, Theme;
        public bool MainLauncher;
        public ConfigChanges ConfigurationChanges;
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute(string[] actions) : Attribute
    {
        public string[] Actions = actions, Categories;
    }
}
