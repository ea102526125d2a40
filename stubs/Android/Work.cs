// Stands in for AndroidX.Work (WorkManager keeping enqueued work in AndroidStandIn.AndroidDevice.Work) and Firebase.Messaging (pushes the device delivers).
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using AndroidStandIn;

namespace AndroidX.Work
{
    public abstract class ListenableWorker : Java.Lang.Object
    {
        protected ListenableWorker(Context appContext, WorkerParameters workerParams) => ApplicationContext = appContext;
        protected ListenableWorker(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public Context ApplicationContext { get; }

        public class Result : Java.Lang.Object
        {
            private readonly string _name;

            private Result(string name) => _name = name;

            /// <summary>
            /// Success is the only result this stub can make; the real ListenableWorker.Result also
            /// has failure and retry.
            /// </summary>
            public static Result InvokeSuccess() => new("Success");
            public override string ToString() => _name;
        }
    }

    public abstract class Worker : ListenableWorker
    {
        public Worker(Context context, WorkerParameters workerParams) : base(context, workerParams) { }
        protected Worker(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public abstract Result DoWork();
    }

    public class WorkerParameters : Java.Lang.Object { }

    public class PeriodicWorkRequest : Java.Lang.Object
    {
        public Type WorkerType { get; private init; }
        public TimeSpan RepeatInterval { get; private init; }

        public override string ToString() => $"{WorkerType.Name} every {RepeatInterval}";

        public class Builder : Java.Lang.Object
        {
            private PeriodicWorkRequest _request;

            public static Builder From<TWorker>(TimeSpan repeatInterval) where TWorker : ListenableWorker =>
                new() { _request = new PeriodicWorkRequest { WorkerType = typeof(TWorker), RepeatInterval = TimeSpan.FromMinutes(Math.Max(15, repeatInterval.TotalMinutes)) } };

            public PeriodicWorkRequest Build() => _request;
        }
    }

    public sealed class ExistingPeriodicWorkPolicy : Java.Lang.Object
    {
        public static ExistingPeriodicWorkPolicy Keep { get; } = new();
        public static ExistingPeriodicWorkPolicy Replace { get; } = new();
    }

    public class WorkManager : Java.Lang.Object
    {
        private static readonly WorkManager Instance = new();

        public static WorkManager GetInstance(Context context) => Instance;

        /// <summary>
        /// Unlike WorkManager, which returns an Operation and runs the worker on its own schedule,
        /// this only records the request under its name in AndroidDevice.Work. Keep leaves an
        /// existing entry in place, and Replace overwrites it.
        /// </summary>
        public void EnqueueUniquePeriodicWork(string uniqueWorkName, ExistingPeriodicWorkPolicy existingPeriodicWorkPolicy, PeriodicWorkRequest request)
        {
            lock (AndroidDevice.Work)
                if (existingPeriodicWorkPolicy == ExistingPeriodicWorkPolicy.Replace || !AndroidDevice.Work.ContainsKey(uniqueWorkName))
                    AndroidDevice.Work[uniqueWorkName] = request;
        }
    }
}

namespace Firebase.Messaging
{
    public class RemoteMessage(IDictionary<string, string> data) : Java.Lang.Object
    {
        public IDictionary<string, string> Data { get; } = data;
    }

    public class FirebaseMessagingService : Service
    {
        public override IBinder OnBind(Intent intent) => null;
        public virtual void OnNewToken(string p0) { }
        public virtual void OnMessageReceived(RemoteMessage p0) { }
    }
}
