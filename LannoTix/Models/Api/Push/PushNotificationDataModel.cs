using System.Collections.Generic;

namespace LannoTix.Models.Api.Push
{
    /// <summary>
    /// Read from the data part of a push message; a missing key leaves its property null.
    /// </summary>
    public class PushNotificationDataModel
    {
        public PushNotificationDataModel(IDictionary<string, string> data)
        {
            data.TryGetValue("title", out string title);
            data.TryGetValue("body", out string body);
            data.TryGetValue("channelId", out string channelId);
            Title = title;
            Body = body;
            ChannelId = channelId;
        }

        public string Title { get; }

        public string Body { get; }

        /// <summary>
        /// The Android channel, which decides the sound played.
        /// </summary>
        public string ChannelId { get; }
    }
}
