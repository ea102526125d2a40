using System;
using LannoTix.Models.Enums;

namespace LannoTix.Models.Api
{
    /// <summary>
    /// One row of the notifications list (NotificationCellTemplate).
    /// </summary>
    public class Notification
    {
        public NotificationType NotificationType { get; set; }

        public NotificationAuthor NotificationAuthor { get; set; }

        public string AuthorName { get; set; }

        /// <summary>
        /// The physician the notification is for; empty when it is for the user.
        /// </summary>
        public string PhysicianName { get; set; }

        public string Description { get; set; }

        public DateTime CreationDate { get; set; }
    }
}
