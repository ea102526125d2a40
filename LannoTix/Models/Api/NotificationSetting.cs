using LannoTix.Models.Enums;

namespace LannoTix.Models.Api
{
    /// <summary>
    /// One notification the account offers, and whether the user receives it.
    /// </summary>
    public class NotificationSetting
    {
        public NotificationType NotificationType { get; set; }

        public bool IsEnabled { get; set; }
    }
}
