/*
 * Notification kinds: appointment created, changed or cancelled, or a message.
 */
namespace LannoTix.Models.Enums
{
    public enum NotificationType
    {
        NewAppointment,
        AppointmentModified,
        AppointmentCancelled,
        Message
    }
}
