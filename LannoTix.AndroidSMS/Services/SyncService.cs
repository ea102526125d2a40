/*
 * Runs the background job that the worker, the alarms and ISmsService callers share. Each run
 * checks for a new app version, syncs data, sends stored traces, and then sends the due SMS
 * reminders. Each phase is timed in SyncTrace entries kept in GlobalSettings. Static semaphores
 * allow only one run and one SMS send per process at a time. Sending depends on UserSettings
 * (activation, morning or afternoon trigger) and on the hour, airplane mode and the last send
 * date. Problems are reported to the user through local notifications.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.Net;
using Android.Provider;
using LannoTix.AndroidSMS.Activities;
using LannoTix.AndroidSMS.Helpers;
using LannoTix.Helpers;
using LannoTix.Interfaces;
using LannoTix.Models.Api;
using LannoTix.Models.Db;
using LannoTix.Models.Enums;
using LannoTix.Models.Local;
using LannoTix.Models.Sync;
using LannoTix.Services;
using LannoTix.ViewModels;
using Mobile.Core.Helpers;
using Plugin.LocalNotifications.Abstractions;

namespace LannoTix.AndroidSMS.Services
{
    public class SyncService : ISmsService
    {
        /// <summary>
        /// In afternoon mode, sending is allowed from 16:00 through 20:59, because only an hour
        /// above 20 counts as too late.
        /// </summary>
        private const int SmsMinHour = 16;
        private const int SmsMaxHour = 20;

        /// <summary>
        /// Held for a whole BackgroundTask, so an alarm and a worker arriving together run one
        /// after the other. The SMS semaphore guards sending on its own.
        /// </summary>
        private static readonly SemaphoreSlim SyncSemaphoreSlim = new(1);
        private static readonly SemaphoreSlim SmsSemaphoreSlim = new(1);

        /// <summary>
        /// Blocks the caller until the task ends. Returns 0 when the task reports success, 2 when
        /// it reports failure (for example, repository initialization failed), and 1 when an
        /// exception escapes.
        /// </summary>
        public static int RunBackgroundTask(string source)
        {
            try
            {
                var ctsToken = new CancellationTokenSource();
                var result = Task.Run(async () =>
                {
                    return await BackgroundTask(ctsToken.Token);
                }).GetAwaiter().GetResult();
                return result ? 0 : 2;
            }
            catch (Exception ex)
            {
                DebugHelper.DebugMessage("Background Exception", $"{ex.GetType()}", false);
                MainActivity.SendException(ex, source).GetAwaiter();
                return 1;
            }
        }

        public async Task LaunchSms()
        {
            await BackgroundTask();
        }

        /// <summary>
        /// The semaphore is acquired before the try block, so if a cancelled token throws here,
        /// nothing is released that was never taken.
        /// </summary>
        public static async Task<bool> BackgroundTask(CancellationToken ctsToken = default)
        {
            await SyncSemaphoreSlim.WaitAsync(ctsToken);
            try
            {
                var syncTrace = GlobalSettings.Current.AddSyncTrace(SyncType.SmsBackground);
                syncTrace.StartTimer();
                MainActivity.RegisterServices();
                syncTrace.AddStep("Service registered");
                var repoInit = await RepoService.Initialize();
                // Without an initialized repository there are no user settings or data, so the run
                // stops. The error is still traced and saved.
                if (repoInit == false)
                {
                    DebugHelper.DebugMessage("Settings initialization", "Error", false);
                    syncTrace.SetMessage(Mobile.Core.Models.Api.MessageType.Error, "RepoService initialisation failed");
                    syncTrace.StopTimer();
                    GlobalSettings.Save();
                    return false;
                }
                DebugHelper.DebugMessage($"Background Service", "Step 3", false);

                var syncError = false;
                Exception exception = null;
                // Sync failures are caught so that reminders still go out. syncError remembers the
                // failure for the warning below. Being offline is not a failure, because SyncData
                // returns instead of throwing.
                try
                {
                    await VerifyVersion();
                    syncTrace.AddStep("Version verified");
                    await SyncData(ctsToken);
                    syncTrace.AddStep("Data synchronized");
                }
                catch (Exception ex)
                {
                    syncTrace.SetExceptionInfo(ex, "Data synchronization failed");
                    exception = ex;
                    syncError = true;
                    ex.TrackError(new() { { "Service", "SyncService" }, { "Info", $"BackgroundTask SyncData" } });
                }
                if (exception != null)
                    await LogHelper.ReportErrorOrSave(exception);

                syncTrace.StopTimer();
                GlobalSettings.Save();

                // A second trace covers sending traces and SMS; SendSms adds its steps to it.
                syncTrace = GlobalSettings.Current.AddSyncTrace(SyncType.Trace);
                syncTrace.StartTimer();
                try
                {
                    await SmsTraceService.SendAll();
                    syncTrace.AddStep("Trace sent");
                }
                catch (Exception ex)
                {
                    syncTrace.SetExceptionInfo(ex, "Trace sending failed");
                    ex.TrackError(new() { { "Service", "SyncService" }, { "Info", $"BackgroundTask Sync sms trace" } });
                }

                var smsResult = await SendSms(ctsToken, syncTrace);
                // smsResult is true whenever the send went through, even with zero SMS. The
                // warning uses id 0, so it replaces an earlier one.
                if (smsResult && syncError)
                {
                    MobileUnity.Resolve<ILocalNotifications>().Show("Sms envoyés sans synchronisation", $"L'application n'a pas pu se synchroniser avant l'envoi des SMS.", 0);
                }

                syncTrace.StopTimer();
                GlobalSettings.Save();
                DebugHelper.DebugMessage("Background Service", "On Task : End", false);
                return true;
            }
            catch (Exception ex)
            {
                // Anything not caught above, such as an exception from SendSms, ends the run with
                // false.
                ex.TrackError(new() { { "Service", "SyncService" }, { "Info", $"Global BackgroundTask Sync sms trace" } });
                return false;
            }
            finally
            {
                SyncSemaphoreSlim.Release();
            }
        }

        private static async Task<bool> SendSms(CancellationToken ctsToken, SyncTrace syncTrace = null)
        {
            await SmsSemaphoreSlim.WaitAsync(ctsToken);
            try
            {
                var canSendSms = CanSendSms(syncTrace);
                if (!canSendSms)
                    return false;

                var appointmentsToRemind = await SmsService.AppointmentsToRemindFromService();
                var settings = UserSettings.Current;
                var smsBulkLog = await SmsService.SendBulkSmsReminder(appointmentsToRemind, settings.SendOfficeReminder, false, settings.MobileSmsTrigger);
                var globalSettings = GlobalSettings.Current;
                // Recorded even when nothing was sent. CanSendSms relies on this to know a run
                // happened today.
                globalSettings.LastSmsBackground = DateTime.Now;
                GlobalSettings.Save();
                if (smsBulkLog == null)
                    DebugHelper.DebugMessage("Rappels SMS", "Erreur sur la trace", false);
                // One SMS gives the singular text and 3 give "3 rappels SMS envoyés". A null log
                // leaves the count blank and, because null is not 0, still shows the notification
                // when that setting is on.
                var message = smsBulkLog?.SmsSent == 1 ? "Un rappel SMS envoyé." : $"{smsBulkLog?.SmsSent} rappels SMS envoyés";
                syncTrace?.AddStep("Sms sent : " + message);
                if (!settings.ShowSmsReminderNotification || smsBulkLog?.SmsSent == 0)
                    return true;
                MobileUnity.Resolve<ILocalNotifications>().Show("Rappel SMS automatique", message, globalSettings.GetNotificationId());
                return true;
            }
            finally
            {
                SmsSemaphoreSlim.Release();
            }
        }

        /// <summary>
        /// Runs only when online and when GlobalSettings says to notify. It announces the highest
        /// VersionCode returned, using a fresh notification id.
        /// </summary>
        private static async Task VerifyVersion()
        {
            if (!IsConnected())
                return;

            if (!GlobalSettings.Current.ShouldNotifyNewVersion(true))
                return;

            var service = MobileUnity.Resolve<VersionService>();
            var response = await service.LastVersions();

            if (response == null || !response.Any())
                return;

            var lastVersion = response.OrderByDescending(x => x.VersionCode).First();
            var notificationId = GlobalSettings.Current.GetNotificationId();
            MobileUnity.Resolve<ILocalNotifications>().Show("Nouvelle version disponible!", $"Version {lastVersion.VersionName}", notificationId);
        }

        /// <summary>
        /// In office reminder mode, only office data is refreshed; otherwise everything is
        /// refreshed.
        /// </summary>
        private static async Task<bool> SyncData(CancellationToken ctsToken)
        {
            if (!IsConnected())
            {
                DebugHelper.DebugMessage("Syncing", "Not connected", false);
                return false;
            }

            DebugHelper.DebugMessage("Syncing", "", true);
            var vm = new SynchronizationViewModel(true);
            if (UserSettings.Current.SendOfficeReminder)
            {
                await vm.RefreshOffice();
            }
            else
            {
                await vm.RefreshAll();
            }

            return true;
        }

        /// <summary>
        /// Sending needs three things: reminders turned on, the current hour inside the window, and
        /// airplane mode off. The morning window runs from 08:00 through 20:59 and the afternoon
        /// window from 16:00 through 20:59. For example, 15:30 in afternoon mode is too early.
        /// </summary>
        private static bool CanSendSms(SyncTrace syncTrace)
        {
            var globalSettings = GlobalSettings.Current;
            var userSettings = UserSettings.Current;

            if (userSettings?.IsAutoSmsReminderActivated != true)
            {
                syncTrace?.AddStep($"IsAutoSmsReminderActivated not activated ({userSettings == null})");
                return false;
            }

            var now = DateTime.Now;

            var isTooEarlyForAfternoon = now.Hour < SmsMinHour && userSettings.MobileSmsTrigger != MobileSmsTrigger.Morning;
            var isTooEarlyForMorning = now.Hour < 08 && userSettings.MobileSmsTrigger == MobileSmsTrigger.Morning;
            var isTooLate = now.Hour > SmsMaxHour;
            if (isTooEarlyForAfternoon || isTooEarlyForMorning || isTooLate)
            {
                syncTrace?.AddStep($"Not the time {isTooEarlyForAfternoon} {isTooEarlyForMorning} {isTooLate}");
                // After 20:59, with nothing sent today, the user is warned that no SMS went out.
                // LastSmsBackground is then set to now, so the warning appears only once a day.
                if (isTooLate && globalSettings.LastSmsBackground.Date < now.Date)
                {
                    MobileUnity.Resolve<ILocalNotifications>().Show("Rappels SMS automatique", $"Le service SMS ne s'est pas enclenché à temps. Pas de SMS envoyé aujourd'hui.", globalSettings.GetNotificationId());
                    globalSettings.LastSmsBackground = now;
                    GlobalSettings.Save();
                    DebugHelper.DebugMessage("Rappel SMS scheduler", $"Trop tard et pas de messages envoyés... Dernier envoi le {globalSettings.LastSmsBackground:ddd d MMM à HH:mm}.", false);
                }
                else
                    DebugHelper.DebugMessage("Rappel SMS scheduler", $"Pas le moment. Il est {now:HH:mm}.", true);
                return false;
            }
            DebugHelper.DebugMessage("Rappel SMS scheduler", $"C'est le moment. Il est {now:HH:mm}.", true);

            if (!IsAirplaneModeOn())
                return true;

            syncTrace?.AddStep("Air plane on");
            MobileUnity.Resolve<ILocalNotifications>().Show("Rappels SMS automatique", $"Désactivez le mode avion. Aucun SMS envoyé.", globalSettings.GetNotificationId());

            return false;
        }

        /// <summary>
        /// No active network gives null, which counts as offline.
        /// </summary>
        private static bool IsConnected()
        {
            var connectivity = (ConnectivityManager)Android.App.Application.Context.GetSystemService(Android.Content.Context.ConnectivityService);
            var activeConnection = connectivity.ActiveNetworkInfo;
#pragma warning disable CA1416    // This call site is unreachable on: 'android' 30.0 and later. 'ConnectivityManager.ActiveNetworkInfo' is unsupported on: 'android' 30.0 and later
            var isOnline = activeConnection is { IsConnected: true };
#pragma warning restore CA1416
            return isOnline;
        }

        /// <summary>
        /// Below API 17 the setting lives in Settings.System, and from 17 in Settings.Global. Any
        /// nonzero value means airplane mode is on.
        /// </summary>
        private static bool IsAirplaneModeOn()
        {
            int airplaneMode;
            if (Android.OS.Build.VERSION.SdkInt < Android.OS.BuildVersionCodes.JellyBeanMr1)
            {
#pragma warning disable CA1422   // Valider la compatibilité de plateforme. 'Settings.System.GetInt(ContentResolver?, string)' est déconseillé sur : 'android' 17.0 et versions ultérieures : 'Uri.Authority' a été déconseillé dans l’API 17.
#pragma warning disable CA1416   // Cet appel avec état de validation est déconseillé. 'Settings.System.GetInt(ContentResolver?, string)' est déconseillé sur : 'android' 17.0 et versions ultérieures : 'Uri.Authority' a été déconseillé dans l’API 17.
                airplaneMode = Settings.System.GetInt(Android.App.Application.Context.ContentResolver, Settings.System.AirplaneModeOn);
#pragma warning restore CA1416
#pragma warning restore CA1422
                return airplaneMode != 0;
            }

            airplaneMode = Settings.Global.GetInt(Android.App.Application.Context.ContentResolver, Settings.Global.AirplaneModeOn);
            return airplaneMode != 0;
        }
    }
}
