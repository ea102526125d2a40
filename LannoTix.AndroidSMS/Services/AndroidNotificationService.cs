/*
 * Posts and cancels local notifications through the Android notification manager, and arms alarms
 * with the most precise call the running Android version allows. On Android 8 and later a
 * notification needs a channel, so Show finds or creates its default channel first. The public
 * GetOrCreateChannel lets callers create other channels ahead of use, each with an optional raw
 * sound. Every channel goes through CreateChannel, which turns on lights and vibration.
 */
using System;
using Android.App;
using Android.Content;
using Android.Media;
using Android.OS;
using LannoTix.AndroidSMS.Models;
using AndroidApplication = Android.App.Application;
using AndroidManifest = Android.Manifest;
using AndroidNotification = Android.App.Notification;
using AndroidNotificationChannel = Android.App.NotificationChannel;
using AndroidNotificationManager = Android.App.NotificationManager;
using Debug = System.Diagnostics.Debug;

namespace LannoTix.AndroidSMS.Services
{
    public class AndroidNotificationService : Plugin.LocalNotifications.Abstractions.ILocalNotifications
    {
        /// <summary>
        /// Id of the default channel used by Show. An existing channel with this id is reused as it
        /// is, so a different name or importance is not applied on devices that already have it.
        /// </summary>
        private const string ChannelId = "mrk_sms_default";

        #region ILocalNotifications

        /// <summary>
        /// Posts right away. A later call with the same id replaces the earlier notification, and
        /// the id is also set as the notification's number. Below Android 8 there is no channel to
        /// carry importance, so the priority is set on the builder instead.
        /// </summary>
        public void Show(string title, string description, int id)
        {
            var notificationManager = (AndroidNotificationManager)AndroidApplication.Context.GetSystemService(Context.NotificationService);
            Notification.Builder builder;
            if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
            {
                var notificationChannel = GetOrCreateChannel(notificationManager, ChannelId, "MonRdvKiné SMS");
                builder = new AndroidNotification.Builder(AndroidApplication.Context, notificationChannel.Id);
            }
            else
            {
#pragma warning disable CS0618 // API obsolète
                builder = new Notification.Builder(AndroidApplication.Context);
#pragma warning restore CS0618
                builder.SetPriority((int)NotificationPriority.Default);
            }
            // With auto-cancel off, tapping the notification does not dismiss it.
            builder.SetAutoCancel(false)
                .SetContentTitle(title)
                .SetNumber(id)
                .SetSmallIcon(Resource.Drawable.ic_notification)
                .SetContentText(description);

            notificationManager.Notify(id, builder.Build());
        }

        /// <summary>
        /// Scheduled notifications are not supported here, so callers must use the immediate
        /// overload.
        /// </summary>
        public void Show(string title, string body, int id, DateTime notifyTime)
        {
            throw new NotSupportedException();
        }

        public void Cancel(int id)
        {
            var notificationManager = (AndroidNotificationManager)AndroidApplication.Context.GetSystemService(Context.NotificationService);
            notificationManager.Cancel(id);
        }

        #endregion ILocalNotifications

        #region ILocalNotifications specifics

        /// <summary>
        /// Picks the alarm call by API level. Below 19 it uses plain Set, from 19 to 22 SetExact,
        /// and from 23 the allow-while-idle variants, which can fire in Doze. From Android 12,
        /// exact alarms need the user's permission; without it the inexact SetAndAllowWhileIdle is
        /// used, and the alarm may fire late.
        /// </summary>
        public static void SetAlarm(AlarmManager alarmManager, long triggerTime, PendingIntent pendingIntent, AlarmType alarmType)
        {
            if (Build.VERSION.SdkInt < BuildVersionCodes.M)
            {
                if (Build.VERSION.SdkInt >= BuildVersionCodes.Kitkat)
                    alarmManager.SetExact(alarmType, triggerTime, pendingIntent);
                else
                    alarmManager.Set(alarmType, triggerTime, pendingIntent);
                return;
            }

            if (Build.VERSION.SdkInt < BuildVersionCodes.S || alarmManager.CanScheduleExactAlarms())
                alarmManager.SetExactAndAllowWhileIdle(alarmType, triggerTime, pendingIntent);
            else
                alarmManager.SetAndAllowWhileIdle(alarmType, triggerTime, pendingIntent);
        }

        /// <summary>
        /// Creates the channel described by channelInfo, with its importance and sound, unless a
        /// channel with that id already exists. Does nothing before Android 8, and the channel is
        /// not returned.
        /// </summary>
        public static void GetOrCreateChannel(ChannelInfo channelInfo)
        {
            if (Build.VERSION.SdkInt < BuildVersionCodes.O)
                return;

            var notificationManager = (AndroidNotificationManager)AndroidApplication.Context.GetSystemService(Context.NotificationService);
            _ = notificationManager.GetNotificationChannel(channelInfo.Id) ?? CreateChannel(notificationManager, channelInfo.Name, channelInfo.Id, channelInfo.Importance, channelInfo.ResourceId);
        }

        #endregion

        private static AndroidNotificationChannel GetOrCreateChannel(AndroidNotificationManager notificationManager, string channelId, string channelName, NotificationImportance importance = NotificationImportance.Default)
        {
            var channel = notificationManager.GetNotificationChannel(channelId) ?? CreateChannel(notificationManager, channelName, channelId, importance);
            return channel;
        }

        /// <summary>
        /// A soundResourceId of 0 or less keeps the system default sound. A positive id becomes an
        /// android.resource URI inside this package and plays as a notification sound.
        /// </summary>
        private static AndroidNotificationChannel CreateChannel(AndroidNotificationManager notificationManager, string channelName, string channelId, NotificationImportance importance, int soundResourceId = 0)
        {
            var notificationChannel = new AndroidNotificationChannel(
              channelId,
              channelName,
              importance);

            notificationChannel.EnableLights(true);
            notificationChannel.EnableVibration(true);
            if (soundResourceId > 0)
            {
                var alarmSoundUri = Android.Net.Uri.Parse("android.resource://" + AndroidApplication.Context.PackageName + "/" + soundResourceId.ToString());
                var audioAttributes = new AudioAttributes.Builder()
                    .SetContentType(AudioContentType.Sonification)
                    .SetUsage(AudioUsageKind.Notification)
                    .Build();
                notificationChannel.SetSound(alarmSoundUri, audioAttributes);
            }

            notificationManager.CreateNotificationChannel(notificationChannel);
            return notificationChannel;
        }
    }
}
