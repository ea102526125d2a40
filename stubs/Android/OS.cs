// Stands in for Android.OS, Runtime, Util, Net, Provider, Media and Telephony: device state the host sets, the log, sounds and the SMS radio.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using AndroidStandIn;

namespace Android.OS
{
    public enum BuildVersionCodes { JellyBeanMr1 = 17, Kitkat = 19, Lollipop = 21, M = 23, N = 24, O = 26, P = 28, Q = 29, R = 30, S = 31, Tiramisu = 33, UpsideDownCake = 34 }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>
            /// Settable here so the host can choose an API level. On Android it is fixed by the
            /// device.
            /// </summary>
            public static BuildVersionCodes SdkInt { get; set; } = BuildVersionCodes.UpsideDownCake;
        }
    }

    public static class SystemClock
    {
        public static long ElapsedRealtime() => Environment.TickCount64;
    }

    public interface IBinder { }

    public class Bundle : Java.Lang.Object { }

    public class PowerManager : Java.Lang.Object
    {
        /// <summary>
        /// Any package other than this app's gives false in this stub, unlike Android, which
        /// answers for whichever package is named.
        /// </summary>
        public bool IsIgnoringBatteryOptimizations(string packageName) => packageName == AndroidDevice.PackageName && AndroidDevice.BatteryExempt;
    }
}

namespace Android.Runtime
{
    public enum JniHandleOwnership { DoNotTransfer = 0, TransferLocalRef = 1, TransferGlobalRef = 2 }

    public static class ResourceIdManager
    {
        /// <summary>Nothing to update: the app's Resource ids are its own constants.</summary>
        public static void UpdateIdValues() { }
    }
}

namespace Android.Util
{
    public class AndroidRuntimeException(string message) : Exception(message);

    public class DisplayMetrics : Java.Lang.Object { public float Density; }

    public static class Log
    {
        public static int Debug(string tag, string msg)
        {
            var line = $"{DateTime.Now:HH:mm:ss} D/{tag}: {msg}";
            AndroidDevice.Add(AndroidDevice.Logcat, line);
            return line.Length;
        }
    }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        private readonly string _uri;

        private Uri(string uri) => _uri = uri;

        public static Uri Parse(string uriString) => new(uriString);
        public static string Encode(string s) => System.Uri.EscapeDataString(s);
        public string Scheme => _uri.IndexOf(':') is var colon and > 0 ? _uri[..colon] : null;
        public override string ToString() => _uri;
    }

    public class NetworkInfo : Java.Lang.Object { public bool IsConnected => true; }

    public class ConnectivityManager : Java.Lang.Object
    {
        /// <summary>Null when the device is offline: Android has no active network then.</summary>
        public NetworkInfo ActiveNetworkInfo => AndroidDevice.Online ? new NetworkInfo() : null;
    }
}

namespace Android.Provider
{
    public sealed class Settings
    {
        public const string ActionApplicationDetailsSettings = "android.settings.APPLICATION_DETAILS_SETTINGS";
        public const string ActionIgnoreBatteryOptimizationSettings = "android.settings.IGNORE_BATTERY_OPTIMIZATION_SETTINGS";
        public const string ActionRequestIgnoreBatteryOptimizations = "android.settings.REQUEST_IGNORE_BATTERY_OPTIMIZATIONS";

        public sealed class Global
        {
            public const string AirplaneModeOn = "airplane_mode_on";

            /// <summary>
            /// An unknown name throws ArgumentException here, where Android throws
            /// Settings.SettingNotFoundException.
            /// </summary>
            public static int GetInt(ContentResolver cr, string name) => name == AirplaneModeOn ? AndroidDevice.AirplaneMode ? 1 : 0 : throw new global::System.ArgumentException("Setting not found: " + name);
        }

        /// <summary>Older API levels kept the airplane setting here; Android reads it from Global.</summary>
        public sealed class System
        {
            public const string AirplaneModeOn = "airplane_mode_on";

            public static int GetInt(ContentResolver cr, string name) => Global.GetInt(cr, name);
        }
    }
}

namespace Android.Media
{
    public enum AudioContentType { Sonification = 4 }
    public enum AudioUsageKind { Notification = 5 }

    public class AudioAttributes : Java.Lang.Object
    {
        public AudioContentType ContentType;
        public AudioUsageKind Usage;

        public class Builder : Java.Lang.Object
        {
            private readonly AudioAttributes _a = new();

            public Builder SetContentType(AudioContentType contentType) { _a.ContentType = contentType; return this; }
            public Builder SetUsage(AudioUsageKind usage) { _a.Usage = usage; return this; }
            public AudioAttributes Build() => _a;
        }
    }

    public class MediaPlayer : Java.Lang.Object
    {
        private Android.Net.Uri _uri;

        public static MediaPlayer Create(Context context, Android.Net.Uri uri) => new() { _uri = uri };
        public event EventHandler Completion;

        /// <summary>The sound plays at once, to its end.</summary>
        public void Start()
        {
            AndroidDevice.Add(AndroidDevice.Sounds, _uri.ToString());
            // Completion is raised before Start returns, unlike Android, where it comes later,
            // once playback ends.
            Completion?.Invoke(this, EventArgs.Empty);
        }

        public void Release() { }
    }
}

namespace Android.Telephony
{
    /// <summary>Sends into AndroidDevice.Outbox, then fires the sent PendingIntent with the radio's result (2 = radio off in airplane mode, else AndroidDevice.Radio).</summary>
    public class SmsManager : Java.Lang.Object
    {
        public static SmsManager Default { get; } = new();

        /// <summary>The SIM (its subscription id, from 1) this manager sends through; Default is the first.</summary>
        public int SubscriptionId { get; private init; } = 1;

        public static SmsManager GetSmsManagerForSubscriptionId(int subscriptionId) => new() { SubscriptionId = subscriptionId };

        public void SendTextMessage(string destinationAddress, string scAddress, string text, PendingIntent sentIntent, PendingIntent deliveryIntent)
        {
            if (string.IsNullOrEmpty(destinationAddress) || string.IsNullOrEmpty(text))
                throw new ArgumentException(string.IsNullOrEmpty(text) ? "Invalid message body" : "Invalid destinationAddress");
            if (!AndroidDevice.IsGranted(Manifest.Permission.SendSms))
                throw new Java.Lang.SecurityException("Sending SMS message: caller does not have android.permission.SEND_SMS.");
            var result = AndroidDevice.AirplaneMode ? 2 : AndroidDevice.Radio;
            AndroidDevice.Add(AndroidDevice.Outbox, new SentSms(destinationAddress, text, DateTime.Now, result, SubscriptionId));
            if (sentIntent != null)
                AndroidDevice.Send(sentIntent, result);
            // Delivery is reported at once, right after the sent result, whenever the result is
            // Ok. On Android it comes only when the network confirms delivery.
            if (deliveryIntent != null && result == (int)Result.Ok)
                AndroidDevice.Send(deliveryIntent, result);
        }
    }

    /// <summary>The phone's SIM cards: AndroidDevice.Sims of them, with ids and names from 1.</summary>
    public class SubscriptionManager : Java.Lang.Object
    {
        public static SubscriptionManager From(Context context) => new();

        public IList<SubscriptionInfo> ActiveSubscriptionInfoList => Enumerable.Range(1, AndroidDevice.Sims).Select(i => new SubscriptionInfo { SubscriptionId = i, DisplayName = "SIM " + i }).ToList();
    }

    public class SubscriptionInfo : Java.Lang.Object
    {
        public int SubscriptionId { get; init; }
        public string DisplayName { get; init; }
    }
}
