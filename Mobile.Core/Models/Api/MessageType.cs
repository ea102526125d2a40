/*
 * Severity of a message; SyncTraceListView draws Error in red.
 */
namespace Mobile.Core.Models.Api
{
    public enum MessageType
    {
        Info,
        Success,
        Warning,
        Error
    }
}
