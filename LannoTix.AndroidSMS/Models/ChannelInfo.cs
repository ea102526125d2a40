using Android.App;

namespace LannoTix.AndroidSMS.Models
{
    /// <summary>
    /// A push notification channel; Id is the channelId a push message names.
    /// </summary>
    public class ChannelInfo
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public NotificationImportance Importance { get; set; }

        /// <summary>
        /// Resource.Raw sound id; zero or less keeps the default sound.
        /// </summary>
        public int ResourceId { get; set; }
    }
}
