/*
 * Kinds of send, set on each SmsBulkLog and copied to its SmsLogItems.
 */
namespace LannoTix.Models.Db
{
    public enum SmsType
    {
        Reminder,
        Summary,
        ByDay,
        All
    }
}
