/*
 * Implements the app's device operations on Android, mostly by building an Intent (dialer, SMS,
 * e-mail, map, app settings, store, web, Facebook) and starting it from the application context
 * with NewTask, which Android requires when an activity is started from outside an Activity. The
 * static package name, PackageManager and version stored by SetAppId are shared by OpenSettings,
 * RateApp, LikeFacebookPage, OpenBatteryPermission and Version, so SetAppId has to run before any
 * of them. Phone and Text check the number with the same pattern and show an alert on the current
 * activity when it fails. The rest handle window brightness, battery-optimization screens and
 * cache deletion, and hand exact-alarm checks to SmsAlarmReceiver.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Net;
using Android.OS;
using Android.Telephony;
using Android.Views;
using Mobile.Core.Implementation;
using Mobile.Core.Interfaces;
using LannoTix.AndroidSMS.Services;
using LannoTix.DataAccessLayer;
using LannoTix.Helpers;
using LannoTix.Models;
using Plugin.CurrentActivity;
using Xamarin.Essentials;
using Xamarin.Forms;
using Application = Android.App.Application;
using Java.IO;
using MText = Android.Text;
using Uri = Android.Net.Uri;

namespace LannoTix.AndroidSMS.Dependencies
{
    public class AndroidDeviceApi : IDeviceApi
    {
        /// <summary>
        /// Static, so every instance sees the values from the last SetAppId call; they stay null
        /// until that call.
        /// </summary>
        private static string _packageName;
        private static string _version;
        private static PackageManager _packageManager;

        /// <summary>
        /// With a null PackageManager, RateApp and LikeFacebookPage throw a NullReferenceException
        /// when they query it.
        /// </summary>
        public static void SetAppId(string packageName, PackageManager packageManager, string versionName)
        {
            _packageName = packageName;
            _packageManager = packageManager;
            _version = versionName;
        }
        
        
        public void Phone(string phoneNumber)
        {
            // Allows an optional leading group made of an optional "(", an optional "+", digits
            // and an optional ")", then any mix of digits, "_", "-", spaces and parentheses: "+33
            // (0)6 12-34" matches, "06a1" does not. The empty string also matches. A null number
            // makes Regex.IsMatch throw.
            if (Regex.IsMatch(phoneNumber, @"^(\(?\+?[0-9]*\)?)?[0-9_\- \(\)]*$"))
            {
                var telUri = Uri.Parse("tel:" + phoneNumber);
                // ACTION_VIEW on a tel: URI opens the dialer with the number filled in; the user
                // still places the call.
                var telIntent = new Intent(Intent.ActionView, telUri);
                telIntent.SetFlags(ActivityFlags.NewTask);
                Application.Context.StartActivity(telIntent);
            }
            else
            {
                // A dialog needs an Activity context rather than the application context, so the
                // current activity is used.
                new AlertDialog.Builder(CrossCurrentActivity.Current.Activity)
                    .SetPositiveButton("OK", delegate {
                    })
                    .SetMessage("Numéro de téléphone invalide.")
                    .SetTitle("Erreur")
                    .Show() ;
            }
        }

        /// <summary>
        /// The returned task is already complete once the intent has been handed off; it does not
        /// wait for the message to be sent.
        /// </summary>
        public Task Text(string phoneNumber, string message)
        {
            if (Regex.IsMatch(phoneNumber, @"^(\(?\+?[0-9]*\)?)?[0-9_\- \(\)]*$"))
            {
                var smsUri = Uri.Parse(String.Format("smsto:{0}", phoneNumber));
                var smsIntent = new Intent(Intent.ActionSendto, smsUri);
                smsIntent.SetFlags(ActivityFlags.NewTask);
                // The "sms_body" extra fills in the message text in the messaging app.
                smsIntent.PutExtra("sms_body", message);
                Application.Context.StartActivity(smsIntent);
            }
            else
            {
                {
                    new AlertDialog.Builder(CrossCurrentActivity.Current.Activity)
                        .SetPositiveButton("OK", delegate {
                        })
                        .SetMessage("Numéro de téléphone invalide.")
                        .SetTitle("Erreur")
                        .Show() ;
                }
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// The recipient goes into the mailto: URI as given, without encoding.
        /// </summary>
        public Task Mail(string recipient, string subject, string body, bool isHtml = false)
        {
            var emailIntent = new Intent(Intent.ActionSendto, Uri.Parse("mailto:" + recipient));
            emailIntent.PutExtra(Intent.ExtraSubject, subject);
            emailIntent.SetFlags(ActivityFlags.NewTask);

            if (isHtml)
            {
                // Html.FromHtml turns the markup into styled text, so the mail app gets formatted
                // text rather than raw tags.
                emailIntent.PutExtra(Intent.ExtraText, MText.Html.FromHtml(body));
            }
            else
            {
                emailIntent.PutExtra(Intent.ExtraText, body);
            }

            Application.Context.StartActivity(emailIntent);

            return Task.CompletedTask;
        }

        public Task Map(string title, string address)
        {
            // A geo:0,0 URI with a q= query asks the map app to search for the address; Uri.Encode
            // escapes it, so "1 rue X" becomes "1%20rue%20X".
            var gmmIntentUri = Uri.Parse("geo:0,0?q=" + Uri.Encode(address));
            var mapIntent = new Intent(Intent.ActionView);
            mapIntent.SetFlags(ActivityFlags.NewTask);
            mapIntent.SetData(gmmIntentUri);
            
            Application.Context.StartActivity(mapIntent);
            
            return Task.CompletedTask;
        }

        /// <summary>
        /// Returns false for every major and minor value.
        /// </summary>
        public bool CheckDeviceVersion(int major, int minor)
        {
            return false;
        }

        /// <summary>
        /// Opens this app's details page in system settings; the result is always true and says
        /// nothing about what the user changes there.
        /// </summary>
        public Task<bool> OpenSettings()
        {
            var intent = new Intent(Android.Provider.Settings.ActionApplicationDetailsSettings);
            intent.SetData(Uri.Parse("package:" + _packageName));
            intent.SetFlags(ActivityFlags.NewTask);
            Application.Context.StartActivity(intent);
            
            return Task.FromResult(true);
        }

        public void RateApp()
        {
            RateApp(_packageName);
        }

        public void RateApp(string packageName)
        {
            var uri = $"market://details?id={packageName}";
            var playIntent = new Intent(Intent.ActionView);
            playIntent.SetData(Uri.Parse(uri));
            playIntent.SetFlags(ActivityFlags.NewTask);
            
            var packages = _packageManager.QueryIntentActivities(playIntent, 0);
            if (packages.Any())
            {
                Forms.Context.StartActivity(playIntent);
            }
            else
            {
                OpenUrl("https://play.google.com/store/apps/details?id=" + packageName);
            }
        }

        /// <summary>
        /// Every URL opens outside the app through ACTION_VIEW, with whichever app handles its
        /// scheme.
        /// </summary>
        public Task OpenUrl(string url, bool insideApp = false)
        {
            var uri = Uri.Parse(url);
            var openIntent = new Intent(Intent.ActionView, uri);
            openIntent.SetFlags(ActivityFlags.NewTask);
            Application.Context.StartActivity(openIntent);
            return Task.CompletedTask;
        }

        public void LikeFacebookPage(string pageUrl)
        {
            var uri = "fb://page/000000000000000";
            var intent = new Intent(Intent.ActionView, Uri.Parse(uri));
            intent.SetFlags(ActivityFlags.NewTask);

            var packages = _packageManager.QueryIntentActivities(intent, 0);
            if (packages.Any())
            {
                Application.Context.StartActivity(intent);
            }
            else
            {
                OpenUrl(pageUrl);
            }
        }

        public void ShareOnFacebook(string pageUrl)
        {
        }

        public string Version => _version;

        public string Platform => "Android";

        /// <summary>
        /// Opens the same app details page as OpenSettings and always reports true.
        /// </summary>
        public Task<bool> OpenNotificationSettings()
        {
            OpenSettings();
            return Task.FromResult(true);
        }

        /// <summary>
        /// Gets the relative path for the device
        /// </summary>
        /// <returns><c>file:///android_asset/</c> for android</returns>
        public string GetAssetPath()
        {
            return "file:///android_asset/";
        }

        /// <summary>
        /// Copies the window's current attributes, changes only the brightness and assigns them
        /// back, because the window applies changes only when its Attributes are reassigned. It
        /// returns the previous value so the caller can restore it; a negative value such as -1
        /// means no override, so the system brightness is used.
        /// </summary>
        public float SetBrightness(float brightness)
        {
            var window = CrossCurrentActivity.Current.Activity.Window;
            var layoutpars = new WindowManagerLayoutParams();
            layoutpars.CopyFrom(window.Attributes);
            var initialBrightness = layoutpars.ScreenBrightness;
            layoutpars.ScreenBrightness = brightness;
            window.Attributes = layoutpars;

            return initialBrightness;
        }

        public bool HasBatteryPage()
        {
            // The manufacturer is lowercased before the lookup, so the result is true only when
            // AndroidPowerManager has an entry under that lowercased name.
            var manufacturer = DeviceInfo.Manufacturer.ToLower();

            return AndroidPowerManager.PowerManagerIntents.TryGetValue(manufacturer, out _);
        }

        /// <summary>
        /// Returns the inverse of IsIgnoringBatteryOptimizations: true means the system may still
        /// restrict the app in the background.
        /// </summary>
        public bool IsBatteryOptimized()
        {
            var context = Application.Context;
            var packageName = context.PackageName;
            var pm = (PowerManager)context.GetSystemService(Context.PowerService);
            
            if (pm.IsIgnoringBatteryOptimizations(packageName))
            {
                return false;
            }
            
            return true;
        }


        /// <summary>
        /// Returns true at once when the app is already exempt, without starting any screen.
        /// Otherwise it starts the system request for this package and returns false, because the
        /// user's answer is not known yet.
        /// </summary>
        public bool DisableBatteryOptimization()
        {
            var intent = new Intent();
            var context = Application.Context;
            var packageName = context.PackageName;
            var pm = (PowerManager)context.GetSystemService(Context.PowerService);
            
            if (pm.IsIgnoringBatteryOptimizations(packageName))
            {
                intent.SetAction(Android.Provider.Settings.ActionIgnoreBatteryOptimizationSettings);
                return true;
            }
            else
            {
                intent.SetAction(Android.Provider.Settings.ActionRequestIgnoreBatteryOptimizations);
                // The request action needs the "package:" URI to know which app the exemption is
                // for.
                intent.SetData(Uri.Parse("package:" + packageName));
                intent.SetFlags(ActivityFlags.NewTask);
                context.StartActivity(intent);
            }

            return false;
        }

        /// <summary>
        /// error stays null unless an exception is thrown; a false return with a null error means
        /// some file or directory could not be deleted.
        /// </summary>
        public bool DeleteCache(out string error)
        {
            error = null;

            var context = Application.Context;

            try
            {
                var dir = context.CacheDir;
                // DeleteDir also deletes the cache directory itself, not just its contents.
                return DeleteDir(dir);
            }
            catch (Exception e)
            {
                error = $"Erreur lors de la suppression : {e.GetType()} - {e.Message}";
                return false;
            }
        }

        /// <summary>
        /// Deletes recursively, children first, because java.io.File.Delete fails on a non-empty
        /// directory. It keeps going after a failure: with a.txt and sub/b.txt, if a.txt cannot be
        /// deleted, sub/b.txt and sub are still removed, the directory delete then fails and the
        /// result is false. A null or missing path returns false.
        /// </summary>
        public static bool DeleteDir(File dir)
        {
            var ret = true;
            if (dir != null && dir.IsDirectory)
            {
                var children = dir.List();
                foreach (var child in children)
                {
                    var success = DeleteDir(new File(dir, child));
                    if (!success)
                    {
                        ret = false;
                    }
                }

                return dir.Delete() && ret;
            }

            if (dir != null && dir.IsFile)
            {
                 return dir.Delete();
            }

            return false;
        }

        /// <summary>
        /// Does nothing when the manufacturer has no entry. Otherwise it starts each known vendor
        /// screen in turn and then the generic battery-optimization list, which is started last and
        /// so ends up on top.
        /// </summary>
        public void SetBatterySetting()
        {
            var manufacturer = DeviceInfo.Manufacturer.ToLower();
            if (!AndroidPowerManager.PowerManagerIntents.TryGetValue(manufacturer, out var intents))
            {
                return;
            }

            foreach (var androidPowerManager in intents)
            {
                try
                {
                    // A vendor component may not exist on this device or firmware;
                    // ActivityNotFoundException is swallowed so the remaining entries are still
                    // tried.
                    OpenBatteryPermission(androidPowerManager);
                }
                catch (ActivityNotFoundException)
                {
                }
            }

            try
            {
                var intent = new Intent();
                intent.SetAction(Android.Provider.Settings.ActionIgnoreBatteryOptimizationSettings);
                intent.SetFlags(ActivityFlags.NewTask);
                Application.Context.StartActivity(intent);
            }
            catch (ActivityNotFoundException)
            {
            }
        }

        /// <summary>
        /// Builds an explicit intent from the entry's package and class, adds its optional data URI
        /// and this app's package name, and lets any launch exception reach the caller.
        /// </summary>
        private void OpenBatteryPermission(AndroidPowerManager androidPowerManager)
        {
            //More info here https://dontkillmyapp.com/general#urls
            var intent = new Intent();
            intent.SetComponent(new ComponentName(androidPowerManager.ComponentName, androidPowerManager.Cls));
            
            if (!string.IsNullOrEmpty(androidPowerManager.Uri))
            {
                intent.SetData(Uri.Parse(androidPowerManager.Uri));
            }
 
            intent.PutExtra("package_name", _packageName);
            intent.SetFlags(ActivityFlags.NewTask);
            var context = Application.Context;
            context.StartActivity(intent);
        }

        /// <summary>
        /// Both exact-alarm members pass straight through to SmsAlarmReceiver.
        /// </summary>
        public bool CanScheduleExactAlarms()
        {
            return SmsAlarmReceiver.CanScheduleExactAlarms();
        }

        public void RequestExactAlarmPermission()
        {
            SmsAlarmReceiver.RequestExactAlarmPermission();
        }
    }
}
