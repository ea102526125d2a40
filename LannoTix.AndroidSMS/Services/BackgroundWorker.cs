/*
 * Runs the shared background sync and SMS task synchronously on the WorkManager thread.
 */
using System;
using Android.Content;
using AndroidX.Work;
using JetBrains.Annotations;

namespace LannoTix.AndroidSMS.Services
{
    public class BackgroundWorker : Worker
    {

        public BackgroundWorker(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public BackgroundWorker([NotNull] Context context, [NotNull] WorkerParameters workerParams) : base(context, workerParams)
        {
        }

        public override ListenableWorker.Result DoWork()
        {
            // The 0/1/2 status from RunBackgroundTask is ignored, and success is always reported,
            // so WorkManager never retries this work.
            SyncService.RunBackgroundTask("Worker");
            return ListenableWorker.Result.InvokeSuccess();
        }
    }
}
