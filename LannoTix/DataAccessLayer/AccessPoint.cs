/*
 * Maps each ApiAccessPoint value to the relative path of its server endpoint, kept in one static
 * table that callers index by enum to build request addresses.
 */
using System.Collections.Generic;

namespace LannoTix.DataAccessLayer
{
    public class AccessPoint
    {
        /// <summary>
        /// Readonly fixes only the reference, so the dictionary itself can still be changed.
        /// Indexing with a value that has no entry here throws KeyNotFoundException. Several routes
        /// nest under a parent path, such as the token, notification and sms routes under
        /// api/account.
        /// </summary>
        public static readonly Dictionary<ApiAccessPoint, string > ApiName=new Dictionary<ApiAccessPoint, string>
        {
            { ApiAccessPoint.Error, "api/error" },
            { ApiAccessPoint.Contact, "api/contact" },
            { ApiAccessPoint.Account, "api/account" },
            { ApiAccessPoint.PushToken, "api/account/token" },
            { ApiAccessPoint.SmsSummary, "api/appointments/summary" },
            { ApiAccessPoint.Appointments, "api/appointments" },
            { ApiAccessPoint.Patients, "api/patients" },
            { ApiAccessPoint.Notes, "api/notes" },
            { ApiAccessPoint.SmsTrace, "api/smstrace" },
            { ApiAccessPoint.Version, "api/version" },
            { ApiAccessPoint.Upload, "api/upload" },
            { ApiAccessPoint.AssignWeek, "api/appointments/week" },
            { ApiAccessPoint.NoteDelete, "api/notes/delete" },
            { ApiAccessPoint.Documents, "api/documents" },
            { ApiAccessPoint.DocumentsDelete, "api/documents/delete" },
            { ApiAccessPoint.Notifications, "api/notifications" },
            { ApiAccessPoint.Videos, "api/videos" },
            { ApiAccessPoint.NotificationSettings, "api/account/notifications" },
            { ApiAccessPoint.SmsSettings, "api/account/sms" },
        };
    }
}
