using LannoTix.Helpers;
using LannoTix.Models.Api;
using LannoTix.Models.Enums;
using Mobile.Core.Views.AwesomeV5;
using Mobile.Core.Views.Materials;
using Mobile.Forms.Core.Converters;

namespace LannoTix.Converters
{
    /// <summary>
    /// Returns the AwesomeCharV5 itself, as the cell binds it to AwesomeLabelV5.Icon.
    /// </summary>
    public class NotificationIconConverter : ConverterBase
    {
        private static readonly AwesomeCharV5[] Icons =
            { AwesomeCharV5.CalendarPlus, AwesomeCharV5.CalendarAlt, AwesomeCharV5.Ban, AwesomeCharV5.Comments };

        public NotificationIconConverter() : base((v, p) => v is NotificationType type ? Icons[(int)type] : AwesomeCharV5.Bell)
        {
        }
    }

    public class NotificationTitleConverter : ConverterBase
    {
        private static readonly string[] Titles = { "Nouveau rendez-vous", "Rendez-vous modifié", "Rendez-vous annulé", "Message" };

        public NotificationTitleConverter() : base((v, p) => v is NotificationType type ? Titles[(int)type] : null)
        {
        }
    }

    /// <summary>
    /// A dark colour per author, behind the white icon.
    /// </summary>
    public class NotificationAuthorColorConverter : ConverterBase
    {
        private static readonly MaterialColorEnum[] Colors = { MaterialColorEnum.Blue700, MaterialColorEnum.LightGreen700, MaterialColorEnum.Shade300 };

        public NotificationAuthorColorConverter()
            : base((v, p) => (v is NotificationAuthor author ? Colors[(int)author] : MaterialColorEnum.Shade300).EnumToColor())
        {
        }
    }

    /// <summary>
    /// The description followed by who wrote it: "Rendez-vous du 6 mai (par Dupont Jean)".
    /// </summary>
    public class NotificationDescriptionAuthorConverter : ConverterBase
    {
        public NotificationDescriptionAuthorConverter() : base((v, p) =>
        {
            var notification = v as Notification;
            return string.IsNullOrEmpty(notification?.AuthorName) ? notification?.Description : $"{notification.Description} (par {notification.AuthorName})";
        })
        {
        }
    }
}
