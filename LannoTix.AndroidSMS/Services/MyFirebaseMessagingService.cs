using System.Linq;
using Android.App;
using Android.Media;
using LannoTix.AndroidSMS.Activities;
using LannoTix.AndroidSMS.Helpers;
using LannoTix.AndroidSMS.Models;
using LannoTix.Helpers;
using LannoTix.Models.Api.Push;
using LannoTix.Models.Local;
using LannoTix.Services;
using Firebase.Messaging;
using Xamarin.Forms;

namespace LannoTix.AndroidSMS.Services
{
    [Service(Name = "lannotix.AndroidSMS.Services.MyFirebaseMessagingService", Exported = true)]
    [IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
    public class MyFirebaseMessagingService : FirebaseMessagingService
    {
        // async void, so any exception from saving the token is not observed by the caller.
        public override async void OnNewToken(string token)
        {
            base.OnNewToken(token);
            // Token refresh can arrive while no UI has started, so services and settings are set
            // up before the token is saved.
            if (GlobalSettings.Current == null)
            {
                MainActivity.RegisterServices();
                GlobalSettings.Initialize(true);
            }
            // The remembered user's session is loaded too, as at boot, so the token goes to the server.
            await RepoService.Initialize();
            await PushTokenService.SaveAndSendToken(token);
        }

        public override void OnMessageReceived(RemoteMessage remoteMessage)
        {
            base.OnMessageReceived(remoteMessage);
            var pushData = new PushNotificationDataModel(remoteMessage.Data);
            var currentPage = Xamarin.Forms.Application.Current?.MainPage;
            // Messages are shown only when the Forms app runs with a NavigationPage root;
            // otherwise they are ignored.
            if (currentPage is not NavigationPage navigationPage) return;

            // Messages arrive on a background thread, so the page is read and updated on the main
            // thread. No page on the stack with a ViewModelBase binding context: ignored as well.
            Device.BeginInvokeOnMainThread(() =>
            {
                var lastPage = navigationPage.Navigation.NavigationStack.LastOrDefault(x => x.BindingContext is ViewModels.ViewModelBase);
                if (lastPage == null) return;
                var lastPageBindingBase = (ViewModels.ViewModelBase)lastPage.BindingContext;
                lastPageBindingBase.MessageBox.SetMessage(pushData);
                PlaySound(pushData);
            });
        }

        private static void PlaySound(PushNotificationDataModel pushData)
        {
            var soundId = ChannelSound(pushData);

            var alarmSoundUri = Android.Net.Uri.Parse("android.resource://" + Android.App.Application.Context.PackageName + "/" + soundId.ToString());
            var player = MediaPlayer.Create(Android.App.Application.Context, alarmSoundUri);
            // Released once the sound has played to its end, not right after Start.
            player.Completion += (sender, e) => player.Release();
#pragma warning disable CA1416    // This call site is reachable on all platforms. 'MediaPlayer.Start()' is unsupported on: 'ios'
            player.Start();
#pragma warning restore CA1416
        }

        // Unknown or empty channel ids fall back to the normal ringtone.
        private static int ChannelSound(PushNotificationDataModel pushData)
        {
            if (string.IsNullOrEmpty(pushData.ChannelId))
                return Resource.Raw.normal_priority_ringtone_01;

            var channelInfo = MainActivity.ChannelInfos.FirstOrDefault(x => x.Id == pushData.ChannelId);
            return channelInfo?.ResourceId ?? Resource.Raw.normal_priority_ringtone_01;
        }
    }
}
