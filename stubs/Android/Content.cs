// Stands in for Android.Content (Context, Intent, BroadcastReceiver, PackageManager, resources) and the Android.Manifest permission names.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.Content.PM;
using Android.Content.Res;
using Android.Runtime;
using Android.Util;
using AndroidStandIn;

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string PostNotifications = "android.permission.POST_NOTIFICATIONS";
            public const string ReadPhoneState = "android.permission.READ_PHONE_STATE";
            public const string ScheduleExactAlarm = "android.permission.SCHEDULE_EXACT_ALARM";
            public const string SendSms = "android.permission.SEND_SMS";
        }
    }
}

namespace Android.Content
{
    [Flags] public enum ActivityFlags { NewTask = 0x10000000 }

    public abstract class Context : Java.Lang.Object
    {
        public const string AlarmService = "alarm", ConnectivityService = "connectivity", NotificationService = "notification", PowerService = "power";

        protected Context() { }
        protected Context(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public string PackageName => AndroidDevice.PackageName;
        public PackageManager PackageManager { get; } = new();
        public ContentResolver ContentResolver { get; } = new();
        public Resources Resources { get; } = new();
        public Resources.Theme Theme { get; } = new();
        /// <summary>
        /// An empty TypedArray comes back whatever attrs holds, unlike Android, which looks the
        /// attributes up in the theme.
        /// </summary>
        public Java.IO.File CacheDir => new(Directory.CreateDirectory(AndroidDevice.CacheDir).FullName);

        public Java.Lang.Object GetSystemService(string name) => AndroidDevice.SystemServices.GetValueOrDefault(name);
        public void StartActivity(Intent intent) => AndroidDevice.StartActivity(this, intent);
        public Permission CheckSelfPermission(string permission) => AndroidDevice.IsGranted(permission) ? Permission.Granted : Permission.Denied;
    }

    public class ContentResolver : Java.Lang.Object { }

    public class ContentValues : Java.Lang.Object { }

    public class ComponentName(string pkg, string cls) : Java.Lang.Object
    {
        public string PackageName { get; } = pkg;
        public string ClassName { get; } = cls;
        public override string ToString() => PackageName + "/" + ClassName;
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionBootCompleted = "android.intent.action.BOOT_COMPLETED", ActionSendto = "android.intent.action.SENDTO", ActionView = "android.intent.action.VIEW";
        public const string CategoryDefault = "android.intent.category.DEFAULT", ExtraSubject = "android.intent.extra.SUBJECT", ExtraText = "android.intent.extra.TEXT";

        public Intent() { }
        public Intent(string action) => Action = action;
        public Intent(string action, Android.Net.Uri uri) => (Action, Data) = (action, uri);

        public Intent(Context packageContext, Type type) => (ComponentType, Component) = (type, new ComponentName(packageContext.PackageName, type.FullName));

        public string Action { get; private set; }
        public Android.Net.Uri Data { get; private set; }
        public ActivityFlags Flags { get; private set; }
        public ComponentName Component { get; private set; }
        public Type ComponentType { get; }
        public Dictionary<string, object> Extras { get; } = new();

        public Intent SetAction(string action) { Action = action; return this; }
        public Intent SetData(Android.Net.Uri data) { Data = data; return this; }
        public Intent SetFlags(ActivityFlags flags) { Flags = flags; return this; }
        public Intent SetComponent(ComponentName component) { Component = component; return this; }
        public Intent PutExtra(string name, string value) { Extras[name] = value; return this; }
        public Intent PutExtra(string name, Java.Lang.ICharSequence value) { Extras[name] = value; return this; }

        public override string ToString() => "Intent {" + (Action == null ? "" : " act=" + Action) + (Data == null ? "" : " dat=" + Data) + (Flags == 0 ? "" : $" flg=0x{(int)Flags:x}")
            + (Component == null ? "" : " cmp=" + Component) + string.Concat(Extras.Select(e => $" {e.Key}={e.Value}")) + " }";
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        internal PendingResult Pending { get; private set; }

        public Android.App.Result ResultCode { get; set; }

        public abstract void OnReceive(Context context, Intent intent);

        public PendingResult GoAsync() => Pending = new PendingResult();

        public sealed class PendingResult
        {
            private readonly TaskCompletionSource _finished = new(TaskCreationOptions.RunContinuationsAsynchronously);

            internal Task Finished => _finished.Task;

            public void Finish()
            {
                if (!_finished.TrySetResult())
                    throw new InvalidOperationException("Broadcast already finished");
            }
        }
    }

    [AttributeUsage(AttributeTargets.Class)] public sealed class BroadcastReceiverAttribute : Attribute { public bool Enabled, Exported; }

    public class ActivityNotFoundException(string message) : AndroidRuntimeException(message);

    public class DialogClickEventArgs : EventArgs { }
}

namespace Android.Content.PM
{
    public enum Permission { Denied = -1, Granted = 0 }
    [Flags] public enum PackageInfoFlags { Activities = 1 }
    [Flags] public enum ConfigChanges { Orientation = 0x80, ScreenLayout = 0x100, UiMode = 0x200, ScreenSize = 0x400, SmallestScreenSize = 0x800 }

    public class ResolveInfo : Java.Lang.Object { }

    public class PackageManager : Java.Lang.Object
    {
        /// <summary>
        /// Each match gives a bare ResolveInfo with no fields in this stub, unlike Android, whose
        /// ResolveInfo describes the matching activity. A caller can read only how many matched.
        /// </summary>
        public IList<ResolveInfo> QueryIntentActivities(Intent intent, PackageInfoFlags flags) => AndroidDevice.Resolve(intent).Select(_ => new ResolveInfo()).ToList();
    }
}

namespace Android.Content.Res
{
    public class Resources : Java.Lang.Object
    {
        public DisplayMetrics DisplayMetrics => new() { Density = AndroidDevice.Density };

        public class Theme : Java.Lang.Object
        {
            public TypedArray ObtainStyledAttributes(int[] attrs) => new();
        }
    }

    public class TypedArray : Java.Lang.Object
    {
        internal bool Recycled;

        public void Recycle()
        {
            if (Recycled)
                throw new InvalidOperationException("TypedArray recycled twice!");
            Recycled = true;
        }
    }
}
