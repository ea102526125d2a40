/*
 * Who a notification comes from: patient, office or the system.
 */
namespace LannoTix.Models.Enums
{
    public enum NotificationAuthor
    {
        Patient,
        Office,
        System
    }
}
