/*
 * The states an appointment can have, from a Free slot through confirmation to Cancelled or
 * Absent.
 */
namespace LannoTix.Models
{
    public enum AppointmentStatus
    {
        Free,
        ToBeConfirmed,
        ToBeCancelled,
        Confirmed,
        Present,
        InWaitingRoow,
        Cancelled,
        Absent
    }
}
