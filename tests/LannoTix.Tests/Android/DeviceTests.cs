/*
 * Exercises the Android head's alarms, notifications, push handling, device actions and custom
 * renderers against the recording device in AndroidDevice. Each test starts with Phone.Reset,
 * which clears what the device recorded and starts a fresh app process. The test then drives the
 * code and reads back the alarms, notifications, channels, started activities, dialogs and sounds
 * the device kept. xUnit builds one instance per test and disposes it afterwards, so Dispose runs
 * Phone.Leave after every test to restore the time zone and unregister the head's services.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Android.App;
using Android.OS;
using Android.Views;
using AndroidStandIn;
using LannoTix.AndroidSMS;
using LannoTix.AndroidSMS.Activities;
using LannoTix.AndroidSMS.Dependencies;
using LannoTix.AndroidSMS.Models;
using LannoTix.AndroidSMS.Renderers;
using LannoTix.AndroidSMS.Services;
using LannoTix.Host;
using LannoTix.ViewModels;
using LannoTix.Views.Layout;
using LannoTix.Views.Renderers;
using LannoTix.Views.Utils;
using Plugin.CurrentActivity;
using Xamarin.Forms;
using Xunit;
using Context = Android.App.Application;

namespace LannoTix.Tests.AndroidSms
{
    public sealed class DeviceTests : IDisposable
    {
        public void Dispose() => Phone.Leave();

        [Theory]
        [InlineData(19, false, true, false)]
        [InlineData(28, false, true, true)]
        [InlineData(34, false, false, true)]
        [InlineData(34, true, true, true)]
        public void AlarmsUseTheMostPreciseCallTheDeviceAllows(int sdk, bool granted, bool exact, bool whileIdle)
        {
            // The cast works because each InlineData sdk value is the numeric API level of a
            // BuildVersionCodes member.
            Phone.Reset((BuildVersionCodes)sdk);
            if (granted)
                AndroidDevice.Granted.Add(Android.Manifest.Permission.ScheduleExactAlarm);
            // Exact alarms are allowed below API 31 or once the permission is granted: 19 and 28
            // give true without it, 34 gives false without it and true with it.
            Assert.Equal(sdk < 31 || granted, SmsAlarmReceiver.CanScheduleExactAlarms());
            SmsAlarmReceiver.Launch();
            // Every scheduled alarm must use the expected call: API 19 expects exact without
            // while-idle, 28 exact and while-idle, 34 without the grant only while-idle, and 34
            // with the grant both.
            Assert.All(AndroidDevice.Alarms, a => Assert.Equal((exact, whileIdle), (a.Exact, a.WhileIdle)));
        }

        [Fact]
        public void NotificationsShowOnTheirChannelAndPushChannelsKeepTheirSound()
        {
            Phone.Reset();
            // Reset leaves nothing granted, so posting needs this grant first.
            AndroidDevice.Granted.Add(Android.Manifest.Permission.PostNotifications);
            var notifications = new AndroidNotificationService();
            notifications.Show("Titre", "Texte", 7);
            var shown = AndroidDevice.Notifications[7];
            // The id passed to Show becomes both the notification's key and its badge number, and
            // AutoCancel false keeps it shown after a tap.
            Assert.Equal(("mrk_sms_default", 7, false, Resource.Drawable.ic_notification), (shown.ChannelId, shown.Number, shown.AutoCancel, shown.SmallIcon));
            notifications.Cancel(7);
            Assert.Empty(AndroidDevice.Notifications);
            // Creates every channel the main activity declares plus a bare entry with the
            // high-priority id; the assertion then requires that channel to keep high importance,
            // lights and the ringtone URI built from the package name and the raw resource id.
            MainActivity.ChannelInfos.Append(new ChannelInfo { Id = "high_priority" }).ToList().ForEach(AndroidNotificationService.GetOrCreateChannel);
            var channel = AndroidDevice.Channels["high_priority"];
            Assert.Equal((NotificationImportance.High, true, $"android.resource://lannotix.androidsms/{Resource.Raw.high_priority_ringtone_01}"), (channel.Importance, channel.Lights, channel.Sound.ToString()));
        }

        [Theory]
        [InlineData("high_priority", Resource.Raw.high_priority_ringtone_01)]
        [InlineData("unknown", Resource.Raw.normal_priority_ringtone_01)]
        public void PushShowsInTheTopMessageBoxWithTheChannelSound(string channel, int sound)
        {
            Phone.Reset();
            HostPlatform.Init(Device.Android, TargetIdiom.Phone);
            var viewModel = new ViewModelBase();
            // The view model is bound to the root page of the main navigation page, which is the
            // only link the test gives the push handler to the message box.
            Xamarin.Forms.Application.Current = new Xamarin.Forms.Application { MainPage = new NavigationPage(new ContentPage { BindingContext = viewModel }) };
            var shownOnTheMainThread = false;
            // Records whether the message box changed on the host's main loop rather than on the
            // thread that delivered the push.
            viewModel.MessageBox.PropertyChanged += (s, e) => shownOnTheMainThread = HostPlatform.Loop.IsCurrent;
            AndroidDevice.Push(new Dictionary<string, string> { ["title"] = "Cabinet", ["body"] = "Fermé", ["channelId"] = channel });
            // Runs whatever the push queued on the main loop before the checks.
            HostPlatform.Idle();
            // Title and body are joined with a newline into the message.
            Assert.Equal(("Cabinet\nFermé", true), (viewModel.MessageBox.Message, shownOnTheMainThread));
            // An unknown channel id falls back to the normal-priority ringtone, and exactly one
            // sound is played.
            Assert.EndsWith("/" + sound, AndroidDevice.Sounds.Single());

            // With a page that has no view model and a push without a body, no second sound may be
            // played.
            Xamarin.Forms.Application.Current.MainPage = new NavigationPage(new ContentPage());
            AndroidDevice.Push(new Dictionary<string, string> { ["title"] = "Cabinet", ["channelId"] = channel });
            HostPlatform.Idle();
            Assert.Single(AndroidDevice.Sounds);
        }

        [Theory]
        [InlineData("Phone", "VIEW dat=tel:06 12 flg=0x10000000")]
        [InlineData("PhoneInvalid", "Numéro de téléphone invalide.")]
        [InlineData("TextInvalid", "Numéro de téléphone invalide.")]
        [InlineData("Text", "SENDTO dat=smsto:06 flg=0x10000000 sms_body=Bonjour")]
        [InlineData("Mail", "dat=mailto:a@b.fr flg=0x10000000 android.intent.extra.SUBJECT=Sujet android.intent.extra.TEXT=Salut")]
        [InlineData("Map", "VIEW dat=geo:0,0?q=1%20rue%20Haute")]
        [InlineData("OpenSettings", "APPLICATION_DETAILS_SETTINGS dat=package:lannotix.androidsms")]
        [InlineData("RateApp", "dat=market://details?id=lannotix.androidsms")]
        [InlineData("RateAppWeb", "dat=https://play.google.com/store/apps/details?id=lannotix.androidsms")]
        [InlineData("LikeFacebookPage", "dat=fb://page/")]
        [InlineData("DisableBatteryOptimization", "REQUEST_IGNORE_BATTERY_OPTIMIZATIONS dat=package:lannotix.androidsms")]
        [InlineData("SetBatterySetting", "AutoStart flg=0x10000000 cmp=com.asus.mobilemanager/com.asus.mobilemanager.entry.FunctionActivity package_name=lannotix.androidsms }\nIntent { act=android.settings.IGNORE_BATTERY_OPTIMIZATION_SETTINGS")]
        [InlineData("RequestExactAlarmPermission", "REQUEST_SCHEDULE_EXACT_ALARM dat=package:lannotix.androidsms")]
        public void DeviceApiActionOpensItsScreen(string action, string expected)
        {
            Phone.Reset();
            // Registers the apps that the social-page and vendor battery actions look for.
            AndroidDevice.Apps["facebook"] = ["fb"];
            AndroidDevice.Apps["com.asus.mobilemanager"] = ["com.asus.mobilemanager.entry.FunctionActivity"];
            // The manufacturer decides which vendor battery screen SetBatterySetting opens.
            Xamarin.Essentials.DeviceInfo.Manufacturer = "Asus";
            Forms.Init(CrossCurrentActivity.Current.Activity = new Activity(), null);
            AndroidDeviceApi.SetAppId(AndroidDevice.PackageName, Context.Context.PackageManager, "1.0");
            var api = new AndroidDeviceApi();
            // Actions not listed, RateApp included, map to a no-op; RateAppWeb only removes the
            // store app, so the later RateApp call falls back to the web page.
            Action run = action switch
            {
                "Phone" => () => api.Phone("06 12"),
                "PhoneInvalid" => () => api.Phone("abc"),
                "TextInvalid" => () => api.Text("abc", ""),
                "Text" => () => api.Text("06", "Bonjour"),
                "Mail" => () => api.Mail("a@b.fr", "Sujet", "<b>Salut</b>", true),
                "Map" => () => api.Map("", "1 rue Haute"),
                "OpenSettings" => () => api.OpenSettings(),
                "RateAppWeb" => () => AndroidDevice.Apps.Remove("com.android.vending"),
                "LikeFacebookPage" => () => api.LikeFacebookPage(""),
                "DisableBatteryOptimization" => () => api.DisableBatteryOptimization(),
                "SetBatterySetting" => api.SetBatterySetting,
                "RequestExactAlarmPermission" => api.RequestExactAlarmPermission,
                _ => () => { }
            };
            run();
            // Both RateApp cases rate after run, so the store-app removal has already taken
            // effect.
            if (action.StartsWith("RateApp"))
                api.RateApp();
            // Started intents and dialog messages are joined with newlines, so one expected string
            // can span two consecutive intents, as SetBatterySetting's does: the vendor auto-start
            // screen first, then the battery-optimization settings. Invalid numbers produce a
            // dialog message instead of an intent.
            Assert.Contains(expected, string.Join("\n", AndroidDevice.StartedActivities.Concat<object>(AndroidDevice.Dialogs.Select(d => d.Message))));
        }

        [Fact]
        public void BrightnessBatteryAndCacheFollowTheDevice()
        {
            Phone.Reset();
            CrossCurrentActivity.Current.Activity = new Activity();
            var api = new AndroidDeviceApi();
            // SetBrightness returns the previous window brightness: -1 before any change, then the
            // 0.5 set by the first call.
            Assert.Equal((-1f, 0.5f), (api.SetBrightness(0.5f), api.SetBrightness(1f)));
            Xamarin.Essentials.DeviceInfo.Manufacturer = "Samsung";
            // HasBatteryPage goes by DeviceInfo.Manufacturer: it is true for the first maker set
            // here and false for the second.
            Assert.True(api.HasBatteryPage());
            Xamarin.Essentials.DeviceInfo.Manufacturer = "Google";
            Assert.False(api.HasBatteryPage());
            AndroidDevice.BatteryExempt = true;
            // When the app is already exempt, IsBatteryOptimized is false and
            // DisableBatteryOptimization reports success without starting any activity; the three
            // checks are joined with ||, so each one must fail on its own.
            Assert.False(api.IsBatteryOptimized() || !api.DisableBatteryOptimization() || AndroidDevice.StartedActivities.Any());
            // Writes a file two folders deep so DeleteCache has to remove a non-empty tree.
            File.WriteAllText(Path.Combine(Directory.CreateDirectory(Path.Combine(AndroidDevice.CacheDir, "a", "b")).FullName, "f"), "x");
            Assert.True(api.DeleteCache(out _));
            // After deletion the cache folder is gone, and DeleteDir returns false both for null
            // and for a folder that no longer exists.
            Assert.False(Directory.Exists(AndroidDevice.CacheDir) || AndroidDeviceApi.DeleteDir(null) || AndroidDeviceApi.DeleteDir(new Java.IO.File(AndroidDevice.CacheDir)));
        }

        [Fact]
        public void RenderersSetTheirNativeControls()
        {
            Phone.Reset();
            HostPlatform.Init(Device.Android, TargetIdiom.Phone);
            Forms.Init(Context.Context, null);
            // Builds the renderer through the platform and casts it, so the cast fails if the
            // renderer the platform picks for the element is not the expected custom one.
            T Create<T>(VisualElement element) => (T)Xamarin.Forms.Platform.Android.Platform.CreateRendererWithContext(element, Context.Context);
            Assert.Null(Create<DroidButtonRenderer>(new Button()).Control.StateListAnimator);
            var entry = Create<CustomEntryRenderer>(new CustomEntry { IsPassword = true, Keyboard = Keyboard.Numeric }).Control;
            // The password flag wins over the numeric keyboard: the input type is text with the
            // password variation, on one horizontally scrolling line ellipsized at the end.
            Assert.Equal("True True False End ClassText, TextVariationPassword", $"{entry.SingleLine} {entry.HorizontallyScrolling} {entry.SelectAllOnFocus} {entry.Ellipsize} {entry.InputType}");
            var editor = Create<ScrollEditorRenderer>(new Editor());
            // The editor renderer turns on vertical scrolling with an overlay scrollbar and scroll
            // movement, and marks its scrollbars as set up.
            Assert.Equal("True InsideOverlay ScrollingMovementMethod True", $"{editor.Control.VerticalScrollBarEnabled} {editor.Control.ScrollBarStyle} {editor.Control.MovementMethod.GetType().Name} {editor.ScrollbarsInitialized}");
            var toggle = new Switch { IsToggled = true };
            var native = Create<CustomSwitchRenderer>(toggle).Control;
            // The thumb's color filter is read while the switch is on and again after the element
            // is turned off, to see that the filter follows IsToggled.
            var thumb = native.ThumbDrawable.ColorFilter.ToString();
            toggle.IsToggled = false;
            Assert.Equal("#6EF679 #D7DADC", $"{thumb} {native.ThumbDrawable.ColorFilter}");
            // Checking the native switch must flow back to the Forms element.
            native.Checked = true;
            Assert.True(toggle.IsToggled);
            var taps = new List<string>();
            var recognizer = new LocatedTappedGestureRecognizer();
            recognizer.Tapped += (s, p) => taps.Add($"tap {p}");
            recognizer.LongTapped += (s, p) => taps.Add($"long {p}");
            var swipe = Create<SwipeLayoutRenderer>(new SwipeDateLayout { GestureRecognizers = { recognizer } });
            // Actions 0, 1 and 2 are Android's Down, Up and Move, and -1 is a pause. Down 300 then
            // Up 330 is a tap; Down 300, Move 350, Up 300 raises nothing; Down 300, a 550 ms
            // pause, then Up 300 is a long tap.
            foreach (var (action, x) in new[] { (0, 300), (1, 330), (0, 300), (2, 350), (1, 300), (0, 300), (-1, 0), (1, 300) })
                if (action < 0)
                    Thread.Sleep(550);
                else
                    swipe.OnTouchEvent(MotionEvent.Obtain(0, 0, (MotionEventActions)action, x, 40, MetaState.None));
            // Reported points are half the raw pixel position: Up at (330, 40) gives {165, 20},
            // and the long tap at (300, 40) gives {150, 20}.
            Assert.Equal(new[] { "tap {X=165 Y=20}", "long {X=150 Y=20}" }, taps);
        }
    }
}
