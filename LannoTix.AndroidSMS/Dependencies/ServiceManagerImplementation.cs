using System;
using Android.App;
using AndroidX.Work;
using LannoTix.AndroidSMS.Services;
using LannoTix.Interfaces;

namespace LannoTix.AndroidSMS.Dependencies
{
    public class ServiceManagerImplementation : IServiceManager
    {
        /// <summary>
        /// Starts every background trigger SyncService serves: the SMS alarms, the hourly worker and the legacy
        /// service's alarms. Each runs once per process, and the worker is kept if already enqueued.
        /// </summary>
        public void StartBackgroundService()
        {
            SmsAlarmReceiver.Launch();
            BackgroundService.Launch();
            var request = PeriodicWorkRequest.Builder.From<BackgroundWorker>(TimeSpan.FromHours(1)).Build();
            WorkManager.GetInstance(Application.Context).EnqueueUniquePeriodicWork(nameof(BackgroundWorker), ExistingPeriodicWorkPolicy.Keep, request);
        }
    }
}
