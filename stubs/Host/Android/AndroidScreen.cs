// Stands in for the Android phone: its screen (the app's pages, what the app asked the OS to do) and the commands that drive the device (AndroidStandIn.AndroidDevice).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Android.Views;
using AndroidStandIn;
using LannoTix.AndroidSMS.Activities;
using LannoTix.AndroidSMS.Services;
using LannoTix.Views.Layout;
using Xamarin.Forms;
using Widget = Android.Widget;
using Renderer = Xamarin.Forms.Platform.Android.IVisualElementRenderer;

namespace LannoTix.Host.Droid
{
    public class AndroidScreen : Screen
    {
        private readonly ConditionalWeakTable<Element, Renderer> _renderers = new();
        private readonly Dictionary<int, global::Android.App.Notification> _notifications = new();
        private readonly List<string> _notes = new();
        private readonly int[] _seen = new int[8];
        private readonly TextWriter _output;

        public AndroidScreen(TextReader input, TextWriter output) : base(input, output) => _output = output;

        /// <summary>The head is the installed app; Forms.Init is the host platform as Android. Each entry starts the app process first.</summary>
        public static int Start()
        {
            HostPlatform.Init(Device.Android, TargetIdiom.Phone);
            AndroidDevice.App = typeof(MainActivity).Assembly;
            AndroidDevice.FormsInit = _ => HostPlatform.Init(Device.Android, TargetIdiom.Phone);
            Plugin.Messaging.CrossMessaging.Current.PhoneDialer.CanMakePhoneCall = true;
            AndroidDevice.ApplicationLoaded += app => HostPlatform.Start(() => app);
            new AndroidScreen(Console.In, Console.Out).Run();
            return 0;
        }

        protected override string Help => base.Help + "\ndevice: launch | boot | alarms | fire <n> | work | service | push <channel> <title> [| <body>] | token <token>"
            + " | set radio <ok|generic|noservice|nullpdu|radiooff>"
            + " | grant <send_sms|read_phone_state|post_notifications|schedule_exact_alarm> | allow | deny | touch <down|move|up> <x> <y> | renderers | device"
            + " | set <tz|sdk|airplane|network|battery-exempt|manufacturer|sims> <value> | install <package> <scheme|action|class>... | uninstall <package>";

        protected override bool Execute(string verb, string rest)
        {
            var args = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            switch (verb)
            {
                case "launch":
                    AndroidDevice.Launch();
                    return true;
                case "boot":
                    // A reboot ends the process and its static state: only a fresh one stands for it.
                    if (global::Android.App.Application.Context != null)
                        throw new InvalidOperationException("the app process already runs: start the host again and boot first.");
                    Background("boot", () => AndroidDevice.Broadcast(new Intent(Intent.ActionBootCompleted)));
                    return true;
                case "alarms":
                    lock (AndroidDevice.Alarms)
                        _output.WriteLine(string.Concat(AndroidDevice.Alarms.Select((a, i) => $"{i + 1}) {a}\n")) + "(fire <n>)");
                    return true;
                case "fire":
                    Alarm alarm;
                    lock (AndroidDevice.Alarms)
                        alarm = AndroidDevice.Alarms[int.Parse(rest) - 1];
                    Background("alarm", () => AndroidDevice.Fire(alarm));
                    return true;
                case "work":
                    Background("work", () => string.Join(", ", AndroidDevice.Work.Keys.ToList().Select(name => $"{name} {AndroidDevice.RunWork(name)}")));
                    return true;
                case "service":
                    // Android starts a service on the main thread.
                    _output.WriteLine($"[service] {AndroidDevice.StartService(new Intent(AndroidDevice.StartProcess(), typeof(BackgroundService)))}");
                    return true;
                case "push":
                    var parts = rest.Substring(args[0].Length).Split('|');
                    AndroidDevice.Push(new Dictionary<string, string> { ["channelId"] = args[0], ["title"] = parts[0].Trim(), ["body"] = parts.ElementAtOrDefault(1)?.Trim() });
                    return true;
                case "token":
                    AndroidDevice.NewToken(rest);
                    return true;
                case "grant":
                    Background("grant", () => AndroidDevice.Grant("android.permission." + rest.ToUpperInvariant()));
                    return true;
                case "allow":
                case "deny":
                    AndroidDevice.AnswerPermissions(verb == "allow");
                    SyncGrants();
                    return true;
                case "set":
                    Set(args[0], rest.Substring(args[0].Length).Trim());
                    return true;
                case "install":
                    AndroidDevice.Apps[args[0]] = args.Skip(1).ToList();
                    return true;
                case "uninstall":
                    AndroidDevice.Apps.Remove(rest);
                    return true;
                case "touch":
                    // The touch goes straight to the OnTouchEvent of the first SwipeDateLayout
                    // renderer, whatever the coordinates. Android instead dispatches a touch to
                    // the view under the point.
                    var swipe = Renderers().FirstOrDefault(r => r.Element is SwipeDateLayout) ?? throw new InvalidOperationException("No SwipeDateLayout on the screen.");
                    ((global::Android.Views.View)swipe).OnTouchEvent(MotionEvent.Obtain(0, 0, Enum.Parse<MotionEventActions>(args[0], true), float.Parse(args[1]), float.Parse(args[2]), MetaState.None));
                    return true;
                case "renderers":
                    _output.WriteLine(string.Concat(Renderers().Select(r => $"{r.GetType().Name} on {r.Element.GetType().Name}: {Native(r.GetType().GetProperty("Control")?.GetValue(r))}\n")));
                    return true;
                case "device":
                    _output.WriteLine($"sdk {(int)Build.VERSION.SdkInt}, {DateTime.Now:yyyy-MM-dd HH:mm} {TimeZoneInfo.Local.Id}, airplane {AndroidDevice.AirplaneMode}, network {AndroidDevice.Online}, "
                        + $"battery exempt {AndroidDevice.BatteryExempt}, manufacturer '{Xamarin.Essentials.DeviceInfo.Manufacturer}', granted: {string.Join(" ", AndroidDevice.Granted)}, "
                        + $"work: {string.Join(" ", AndroidDevice.Work.Values)}, apps: {string.Join(" ", AndroidDevice.Apps.Keys)}");
                    return true;
            }
            return base.Execute(verb, rest);
        }

        /// <summary>The page (with a renderer for each element whose type has an exported one), then what the app asked the OS to do since the last look.</summary>
        public override string Render()
        {
            SyncGrants();
            Renderers().ToList();
            var text = new StringBuilder(base.Render());
            Take(text, 0, AndroidDevice.StartedActivities, i => $"[activity] {i}");
            Take(text, 1, AndroidDevice.Dialogs, d => $"[dialog] {d.Title}: {d.Message}");
            Take(text, 2, AndroidDevice.Toasts, t => $"[toast] {t}");
            Take(text, 3, AndroidDevice.Outbox, s => $"[sms] to {s.To} by SIM {s.Sim} ({(s.Result == -1 ? "sent" : "error " + s.Result)}): {s.Text}");
            Take(text, 4, AndroidDevice.Sounds, s => $"[sound] {s}");
            Take(text, 5, AndroidDevice.Logcat, l => $"[log] {l}");
            Take(text, 6, Xamarin.Essentials.Browser.Opened, u => $"[browser] {u}");
            Take(text, 7, Plugin.Messaging.CrossMessaging.Current.PhoneDialer.Calls, n => $"[call] {n}");
            lock (AndroidDevice.Notifications)
            {
                foreach (var (id, notification) in AndroidDevice.Notifications.Where(n => _notifications.GetValueOrDefault(n.Key) != n.Value))
                    text.AppendLine($"[notification #{id}] {notification}");
                foreach (var id in _notifications.Keys.Except(AndroidDevice.Notifications.Keys))
                    text.AppendLine($"[notification #{id}] cancelled");
                _notifications.Clear();
                AndroidDevice.Notifications.ToList().ForEach(n => _notifications.Add(n.Key, n.Value));
            }
            lock (AndroidDevice.PermissionRequests)
                AndroidDevice.PermissionRequests.ForEach(r => text.AppendLine($"[permission dialog] {string.Join(", ", r.Permissions)}   (allow | deny)"));
            lock (_notes)
            {
                _notes.ForEach(n => text.AppendLine(n));
                _notes.Clear();
            }
            return text.ToString();
        }

        /// <summary>The app checks some permissions through Plugin.Permissions: one device grant for both.</summary>
        private static void SyncGrants()
        {
            foreach (var (permission, type) in new[] { (global::Android.Manifest.Permission.SendSms, typeof(Plugin.Permissions.SmsPermission)), (global::Android.Manifest.Permission.ReadPhoneState, typeof(Plugin.Permissions.PhonePermission)) })
                if (AndroidDevice.Granted.Contains(permission) || Xamarin.Essentials.Permissions.Granted.Contains(type))
                {
                    AndroidDevice.Granted.Add(permission);
                    Xamarin.Essentials.Permissions.Granted.Add(type);
                }
        }

        private void Take<T>(StringBuilder text, int kind, IList<T> list, Func<T, string> describe)
        {
            lock (list)
            {
                list.Skip(_seen[kind]).ToList().ForEach(item => text.AppendLine(describe(item)));
                _seen[kind] = list.Count;
            }
        }

        /// <summary>As Forms' Android platform: a renderer for each shown element whose type has an exported one, created once with its element set.</summary>
        private IEnumerable<Renderer> Renderers()
        {
            // Hidden elements and everything under them get no renderer here. Forms' Android
            // platform also creates renderers for hidden elements and only hides their views.
            IEnumerable<Element> Walk(Element e) => e is VisualElement { IsVisible: false } ? [] : ((IElementController)e).LogicalChildren.SelectMany(Walk).Prepend(e);
            var page = HostPlatform.CurrentPage;
            return (page == null ? [] : Walk(page)).OfType<VisualElement>()
                .Select(e => _renderers.GetValue(e, v => Xamarin.Forms.Platform.Android.Platform.CreateRendererWithContext((VisualElement)v, Forms.Context))).Where(r => r != null);
        }

        private static string Native(object control) => control switch
        {
            Widget.Switch s => $"checked {s.Checked}, thumb {s.ThumbDrawable.ColorFilter}",
            Widget.Button b => $"press animation {(b.StateListAnimator == null ? "off" : "on")}",
            Widget.TextView t => $"single line {t.SingleLine}, ellipsis {t.Ellipsize}, input {t.InputType}, vertical scrollbar {t.VerticalScrollBarEnabled} {t.ScrollBarStyle} {t.MovementMethod?.GetType().Name}",
            _ => "touch <down|move|up> <x> <y>"
        };

        private static void Set(string key, string value)
        {
            var on = value is "on" or "true" or "1";
            switch (key)
            {
                case "tz":
                    // Only the process's TZ variable changes, and the .NET zone cache is cleared
                    // so TimeZoneInfo.Local reads it again. This code sends no time-zone-changed
                    // broadcast such as Android sends when the zone changes.
                    Environment.SetEnvironmentVariable("TZ", value);
                    TimeZoneInfo.ClearCachedData();
                    break;
                case "sdk":
                    // On a real device Build.VERSION.SdkInt is fixed, but here a command can
                    // change it while the app runs.
                    Build.VERSION.SdkInt = (BuildVersionCodes)int.Parse(value);
                    break;
                case "sims":
                    AndroidDevice.Sims = int.Parse(value);
                    break;
                case "airplane":
                    AndroidDevice.AirplaneMode = on;
                    break;
                case "radio":
                    AndroidDevice.Radio = value switch { "ok" => -1, "generic" => 1, "radiooff" => 2, "nullpdu" => 3, "noservice" => 4, _ => throw new ArgumentException("unknown radio result " + value) };
                    break;
                case "network":
                    AndroidDevice.Online = on;
                    Plugin.Connectivity.ConnectivityImplementation.Connected = on;
                    break;
                case "battery-exempt":
                    AndroidDevice.BatteryExempt = on;
                    break;
                case "manufacturer":
                    Xamarin.Essentials.DeviceInfo.Manufacturer = value;
                    break;
                default:
                    throw new ArgumentException("unknown setting " + key);
            }
        }

        /// <summary>Runs a device entry off the UI thread, as the system does; the screen waits for it (async void) and shows its result.</summary>
        private async void Background(string name, Func<object> action)
        {
            string note = null;
            try
            {
                var result = await Task.Run(action);
                if (result is Task task)
                    await task;
                else
                    note = $"[{name}] {result}";
            }
            catch (Exception e)
            {
                note = $"!! {name}: {e.GetBaseException().Message}";
            }
            lock (_notes)
                if (note != null)
                    _notes.Add(note);
        }
    }
}
