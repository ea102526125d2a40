/*
 * Restarts the background SMS work after the device boots. On BOOT_COMPLETED it keeps the
 * broadcast alive with GoAsync and runs the work on a background task: it registers services and
 * initializes the repository, then, only when auto-connect is on and a last username is stored, it
 * schedules the alarm, opens that user's database, loads the user's settings and starts the
 * background service. An exception in that inner block is reported through
 * MainActivity.SendException, and the broadcast is finished in every case.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Util;
using LannoTix.AndroidSMS.Activities;
using LannoTix.AndroidSMS.Dependencies;
using LannoTix.AndroidSMS.Helpers;
using LannoTix.DataAccessLayer;
using LannoTix.Models.Local;
using LannoTix.Services;

namespace LannoTix.AndroidSMS.Services.Receivers
{
    [BroadcastReceiver(Enabled = true, Exported = true)]
    [IntentFilter(new[] {Intent.ActionBootCompleted}, Categories = new[] {Intent.CategoryDefault})]
    public class BootBroadcastReceiver : BroadcastReceiver
    {
        private const string LogTagName = "BootBroadcastReceiver";

        public override void OnReceive(Context context, Intent intent)
        {
            Log.Debug(LogTagName, "MRK SMS - BootBroadcastReceiver OnReceive ");

            // GoAsync keeps the broadcast pending after OnReceive returns; Finish in the finally
            // block releases it on every path, including the early return and any exception.
            var pendingResult = GoAsync();

            Task.Run(async () =>
            {
                try
                {
                    MainActivity.RegisterServices();
                    await RepoService.Initialize();

                    Exception exception = null;
                    try
                    {
                        if (intent.Action is Intent.ActionBootCompleted)
                        {
                            DebugHelper.DebugMessage("SMS Background Service Boot", "intent ok");

                            var settings = GlobalSettings.Current;
                            // Without auto-connect or a remembered username there is no user to
                            // restore, so nothing is scheduled or started.
                            if (!settings.AutoConnect || String.IsNullOrEmpty(settings.LastUsername))
                            {
                                return;
                            }

                            SmsAlarmReceiver.Launch();

                            // The database is opened by username before the user settings and the
                            // background service are set up.
                            await DbAccessor.Current.InitializeDb(settings.LastUsername);

                            UserSettings.Initialize(settings.LastUsername);

                            DebugHelper.DebugMessage("SMS Background Service Boot", "launching service");

                            new ServiceManagerImplementation().StartBackgroundService();

                            DebugHelper.DebugMessage("SMS Background Service Boot", "service launched");
                        }
                    }
                    catch (Exception e)
                    {
                        exception = e;
                        DebugHelper.DebugMessage("SMS Background Service Boot", "Exception " + e.GetType());
                    }

                    // The exception is kept and sent once after the catch block ends.
                    if (exception != null)
                    {
                        await MainActivity.SendException(exception, "Android SMS Service");
                    }
                }
                finally
                {
                    pendingResult.Finish();
                }
            });
        }
    }
}
