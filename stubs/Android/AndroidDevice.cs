// Stands in for the phone behind the Android API: its state, which the host sets, and what the app asked the OS to do, which the host reads and drives.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.Util;
using AndroidX.Work;
using Firebase.Messaging;

namespace AndroidStandIn
{
    /// <summary>App is the installed head assembly: its attributed classes play the manifest. Each entry point starts the process first if needed.</summary>
    public static class AndroidDevice
    {
        private static readonly object ProcessGate = new();
        private static int _startId;

        public static Assembly App { get; set; }
        public static string PackageName { get; set; } = "lannotix.androidsms";
        public static bool AirplaneMode { get; set; }
        /// <summary>The result the radio gives each SMS sent out of airplane mode: -1 (Ok) or an SmsManager error code.</summary>
        public static int Radio { get; set; } = -1;
        public static bool Online { get; set; } = true;
        public static bool BatteryExempt { get; set; }
        public static float Density { get; set; } = 2f;
        public static int Sims { get; set; } = 1;
        public static string CacheDir { get; set; } = Path.Combine(Path.GetTempPath(), "android-device", "cache");
        public static HashSet<string> Granted { get; } = new();

        /// <summary>Installed apps: package → what its activities handle (URI schemes, intent actions, activity class names).</summary>
        public static Dictionary<string, List<string>> Apps { get; } = new()
        {
            ["com.android.settings"] = [Android.Provider.Settings.ActionApplicationDetailsSettings, Android.Provider.Settings.ActionIgnoreBatteryOptimizationSettings,
                Android.Provider.Settings.ActionRequestIgnoreBatteryOptimizations, "android.settings.REQUEST_SCHEDULE_EXACT_ALARM"],
            ["com.android.dialer"] = ["tel"],
            ["com.google.android.apps.messaging"] = ["sms", "smsto"],
            ["com.google.android.gm"] = ["mailto"],
            ["com.google.android.apps.maps"] = ["geo"],
            ["com.android.chrome"] = ["http", "https"],
            ["com.android.vending"] = ["market"]
        };

        public static List<Activity> Activities { get; } = new();
        public static List<Intent> StartedActivities { get; } = new();
        public static List<AlertDialog> Dialogs { get; } = new();
        public static List<string> Toasts { get; } = new();
        public static Dictionary<int, Notification> Notifications { get; } = new();
        public static Dictionary<string, NotificationChannel> Channels { get; } = new();
        public static List<Alarm> Alarms { get; } = new();
        public static Dictionary<string, PeriodicWorkRequest> Work { get; } = new();
        public static Dictionary<Type, Service> Services { get; } = new();
        public static List<SentSms> Outbox { get; } = new();
        public static List<string> Sounds { get; } = new();
        public static List<string> Logcat { get; } = new();
        public static List<(Activity Activity, string[] Permissions, int RequestCode)> PermissionRequests { get; } = new();
        private static readonly List<TaskCompletionSource<bool>> PermissionAnswers = new();

        /// <summary>Called by Forms.Init with the activity: the host sets up the Forms platform here.</summary>
        public static Action<Context> FormsInit { get; set; }
        public static Xamarin.Forms.Application LoadedApplication { get; private set; }
        public static event Action<Xamarin.Forms.Application> ApplicationLoaded;
        public static event Action<Activity> ActivityCreated;

        internal static Dictionary<string, Java.Lang.Object> SystemServices { get; } = new()
        {
            [Context.AlarmService] = new AlarmManager(),
            [Context.NotificationService] = new NotificationManager(),
            [Context.PowerService] = new PowerManager(),
            [Context.ConnectivityService] = new ConnectivityManager()
        };

        /// <summary>Starts the app process as Android does: the [Application] class, then its OnCreate.</summary>
        public static Application StartProcess()
        {
            lock (ProcessGate)
            {
                if (Application.Context is Application running)
                    return running;
                var app = (Application)Create(App?.GetTypes().FirstOrDefault(t => t.IsDefined(typeof(ApplicationAttribute))) ?? typeof(Application));
                Application.Context = app;
                Xamarin.Essentials.Permissions.Dialog = PermissionDialog;
                app.OnCreate();
                return app;
            }
        }

        /// <summary>
        /// Only OnCreate is called on the launcher activity; Android would go on to OnStart and
        /// OnResume, which this stub never calls.
        /// </summary>
        public static Activity Launch()
        {
            StartProcess();
            var activity = (Activity)Create(App.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true));
            Add(Activities, activity);
            ActivityCreated?.Invoke(activity);
            activity.OnCreate(null);
            return activity;
        }

        /// <summary>Delivers to the intent's receiver class, or to those whose filter names its action; ends when each has finished any GoAsync.</summary>
        public static Task Broadcast(Intent intent, int resultCode = 0)
        {
            StartProcess();
            var receivers = intent.ComponentType != null ? [intent.ComponentType]
                : App.GetTypes().Where(t => t.IsSubclassOf(typeof(BroadcastReceiver)) && t.GetCustomAttributes<IntentFilterAttribute>().Any(f => f.Actions.Contains(intent.Action))).ToArray();
            return Task.WhenAll(receivers.Select(type =>
            {
                var receiver = (BroadcastReceiver)Activator.CreateInstance(type);
                receiver.ResultCode = (Result)resultCode;
                receiver.OnReceive(Application.Context, intent);
                return receiver.Pending?.Finished ?? Task.CompletedTask;
            }).ToList());
        }

        /// <summary>Fires an alarm now: a one-shot one goes, a repeating one moves on to its next time still to come.</summary>
        public static Task Fire(Alarm alarm)
        {
            lock (Alarms)
                if (alarm.Interval <= 0)
                    Alarms.Remove(alarm);
                else
                    do
                        alarm.TriggerAt += alarm.Interval;
                    while (alarm.When <= DateTime.Now);
            return Send(alarm.Operation, 0);
        }

        public static StartCommandResult StartService(Intent intent)
        {
            StartProcess();
            Service service;
            lock (Services)
                if (!Services.TryGetValue(intent.ComponentType, out service))
                    Services[intent.ComponentType] = service = (Service)Create(intent.ComponentType);
            return service.OnStartCommand(intent, 0, service.LastStartId = Interlocked.Increment(ref _startId));
        }

        public static ListenableWorker.Result RunWork(string name)
        {
            StartProcess();
            // Runs DoWork at once on the calling thread with empty WorkerParameters, whereas
            // WorkManager runs it on its executor with parameters carrying the request's id and
            // input data.
            return ((Worker)Activator.CreateInstance(Work[name].WorkerType, Application.Context, new WorkerParameters())).DoWork();
        }

        /// <summary>Delivered on a background thread, as Firebase does.</summary>
        public static void Push(IDictionary<string, string> data) => Task.Run(() => Messaging().OnMessageReceived(new RemoteMessage(data))).Wait();

        public static void NewToken(string token) => Messaging().OnNewToken(token);

        /// <summary>Grants a permission; granting exact alarms sends the state-changed broadcast, as Android does.</summary>
        public static Task Grant(string permission)
        {
            lock (Granted)
                if (!Granted.Add(permission) || permission != Android.Manifest.Permission.ScheduleExactAlarm)
                    return Task.CompletedTask;
            return Broadcast(new Intent("android.app.action.SCHEDULE_EXACT_ALARM_PERMISSION_STATE_CHANGED"));
        }

        public static void AnswerPermissions(bool grant)
        {
            (Activity Activity, string[] Permissions, int RequestCode)[] requests;
            lock (PermissionRequests)
            {
                requests = PermissionRequests.ToArray();
                PermissionRequests.Clear();
                PermissionAnswers.ForEach(answer => answer.TrySetResult(grant));
                PermissionAnswers.Clear();
            }
            foreach (var (activity, permissions, requestCode) in requests)
            {
                foreach (var permission in grant ? permissions : [])
                    Grant(permission);
                activity.OnRequestPermissionsResult(requestCode, permissions, permissions.Select(p => IsGranted(p) ? Permission.Granted : Permission.Denied).ToArray());
            }
        }

        /// <summary>Xamarin.Essentials (and Plugin.Permissions over it) ask on the current activity with the system dialog, as the app's own requests do.</summary>
        private static Task<bool> PermissionDialog(Type type)
        {
            var permission = type == typeof(Plugin.Permissions.SmsPermission) ? Android.Manifest.Permission.SendSms
                : type == typeof(Plugin.Permissions.PhonePermission) ? Android.Manifest.Permission.ReadPhoneState : null;
            if (permission == null || IsGranted(permission) || Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity is not { } activity)
                return Task.FromResult(permission != null && IsGranted(permission));
            var answer = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            lock (PermissionRequests)
                PermissionAnswers.Add(answer);
            activity.RequestPermissions([permission], 0);
            return answer.Task;
        }

        /// <summary>Before API 23 every permission is granted at install.</summary>
        internal static bool IsGranted(string permission)
        {
            lock (Granted)
                return Build.VERSION.SdkInt < BuildVersionCodes.M || Granted.Contains(permission);
        }

        /// <summary>
        /// Matches an implicit intent by its data scheme or its action alone, whereas Android's
        /// resolver also checks categories and MIME type and requires the action and data to match
        /// together.
        /// </summary>
        internal static List<string> Resolve(Intent intent)
        {
            if (intent.ComponentType != null)
                return [PackageName];
            var component = intent.Component;
            return Apps.Where(app => component != null ? app.Key == component.PackageName && app.Value.Contains(component.ClassName)
                    : app.Value.Contains(intent.Data?.Scheme) || app.Value.Contains(intent.Action)).Select(app => app.Key).ToList();
        }

        /// <summary>
        /// The intent is only recorded in StartedActivities. Unlike on Android, no activity is
        /// created and none of its callbacks run, even for the app's own activities.
        /// </summary>
        internal static void StartActivity(Context context, Intent intent)
        {
            if (context is not Activity && !intent.Flags.HasFlag(ActivityFlags.NewTask))
                throw new AndroidRuntimeException("Calling startActivity() from outside of an Activity context requires the FLAG_ACTIVITY_NEW_TASK flag.");
            if (Resolve(intent).Count == 0)
                throw new ActivityNotFoundException($"No Activity found to handle {intent}");
            Add(StartedActivities, intent);
        }

        internal static Task Send(PendingIntent operation, int resultCode)
        {
            if (!operation.IsService)
                return Broadcast(operation.Intent, resultCode);
            StartService(operation.Intent);
            return Task.CompletedTask;
        }

        internal static void Load(Xamarin.Forms.Application application)
        {
            Xamarin.Forms.Application.Current = LoadedApplication = application;
            ApplicationLoaded?.Invoke(application);
        }

        internal static void Add<T>(List<T> list, T item)
        {
            lock (list)
                list.Add(item);
        }

        private static FirebaseMessagingService Messaging()
        {
            StartProcess();
            return (FirebaseMessagingService)Create(App.GetTypes().First(t => t.IsSubclassOf(typeof(FirebaseMessagingService))));
        }

        private static object Create(Type type) => type.GetConstructor([typeof(IntPtr), typeof(JniHandleOwnership)]) is { } constructor
            ? constructor.Invoke([IntPtr.Zero, JniHandleOwnership.DoNotTransfer])
            : Activator.CreateInstance(type, true);
    }

    /// <summary>An alarm AlarmManager keeps; TriggerAt is epoch ms (Rtc types) or ms since boot (ElapsedRealtime types).</summary>
    public class Alarm
    {
        public AlarmType Type;
        public long TriggerAt, Interval;
        public bool Exact, WhileIdle;
        public PendingIntent Operation;

        public DateTime When => Type is AlarmType.Rtc or AlarmType.RtcWakeup
            ? DateTimeOffset.FromUnixTimeMilliseconds(TriggerAt).LocalDateTime
            : DateTime.Now.AddMilliseconds(TriggerAt - SystemClock.ElapsedRealtime());

        public override string ToString() => $"{When:yyyy-MM-dd HH:mm:ss} {Type}{(Exact ? " exact" : "")}{(WhileIdle ? " while-idle" : "")}"
            + $"{(Interval > 0 ? $" every {TimeSpan.FromMilliseconds(Interval)}" : "")} {(Operation.IsService ? "service" : "broadcast")} #{Operation.RequestCode} {Operation.Intent}";
    }

    /// <summary>An SMS as the radio took it; Result is the code its sent PendingIntent got (-1 sent, else an SmsManager error code); Sim the SIM it went through.</summary>
    public record SentSms(string To, string Text, DateTime Time, int Result, int Sim);
}
