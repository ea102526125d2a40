using System;
using Android.App;
using Android.Runtime;
using LannoTix.AndroidSMS.Activities;
using LannoTix.Models.Local;
using Plugin.CurrentActivity;

namespace LannoTix.AndroidSMS
{
    /// <summary>
    /// Created first in every process, whether it starts for the UI, an alarm, the worker, a push or
    /// a boot, so services and GlobalSettings are ready before any of them reads them.
    /// </summary>
    [Application(Label = "LannoTix SMS", Icon = "@drawable/ic_notification")]
    public class MainApplication : Application
    {
        public MainApplication(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public override void OnCreate()
        {
            base.OnCreate();
            CrossCurrentActivity.Current.Init(this);
            MainActivity.RegisterServices();
            GlobalSettings.Initialize(false);
        }
    }
}
