/*
 * Names each server endpoint the web services call. The NotificationSettings value serves both a
 * read and a save.
 */
namespace LannoTix.DataAccessLayer
{
    /// <summary>
    /// Each value needs its path in AccessPoint.ApiName.
    /// </summary>
    public enum ApiAccessPoint
    {
        Error,
        Contact,
        Account,
        PushToken,
        SmsSummary,
        Appointments,
        Patients,
        Notes,
        SmsTrace,
        Version,
        Upload,
        AssignWeek,
        NoteDelete,
        Documents,
        DocumentsDelete,
        Notifications,
        Videos,
        NotificationSettings,
        SmsSettings,
    }
}
