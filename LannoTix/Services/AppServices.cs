/*
 * Fills MobileUnity with the services shared by every head: each web service interface mapped to
 * its class, plus single instances of the app config, a preferences store and a tracker log. Both
 * file paths are built from GlobalSettings.DataFolder when Register runs, so LANNOTIX_DATA_DIR
 * must be set before the first call to move them.
 */
using System.IO;
using LannoTix.DataAccessLayer;
using LannoTix.Interfaces;
using LannoTix.Interfaces.WebServices;
using LannoTix.Models.Local;
using Mobile.Core.Helpers;
using Mobile.Core.Implementation;
using Mobile.Core.Interfaces;

namespace LannoTix.Services
{
    public static class AppServices
    {
        private static bool _registered;

        /// <summary>
        /// Registers the services that need no platform; each head registers its own and calls this.
        /// Only the first call registers, so a later call keeps the instances (and the AppConfig a
        /// head filled) already handed out.
        /// </summary>
        public static void Register()
        {
            if (_registered)
            {
                return;
            }

            // Set before any registration, so a call that throws midway is not retried by later
            // calls.
            _registered = true;
            MobileUnity.Register<IDateTimeService, DateTimeService>();
            // A single AppConfig object, so values a head sets on it are seen wherever IAppInfo is
            // resolved.
            MobileUnity.RegisterInstance<IAppInfo>(new AppConfig());
            MobileUnity.RegisterInstance<ISettingsAccessor>(new FileSettingsAccessor(Path.Combine(GlobalSettings.DataFolder, "preferences.json")));
            MobileUnity.RegisterInstance<ITracker>(new LocalTracker(Path.Combine(GlobalSettings.DataFolder, "tracker.log")));
            MobileUnity.Register<IAccountWebService, AccountWebService>();
            MobileUnity.Register<IAppointmentWebService, AppointmentWebService>();
            MobileUnity.Register<ISyncWebService, SyncWebService>();
            MobileUnity.Register<ISmsTraceWebService, SmsTraceWebService>();
            MobileUnity.Register<IVersionWebService, VersionWebService>();
            MobileUnity.Register<IErrorWebService, ErrorWebService>();
            MobileUnity.Register<IContactWebService, ContactWebService>();
            MobileUnity.Register<IUploadWebService, UploadWebService>();
            MobileUnity.Register<IAgendaWebService, AgendaWebService>();
            MobileUnity.Register<INoteWebService, NoteWebService>();
            MobileUnity.Register<IDocumentWebService, DocumentWebService>();
            MobileUnity.Register<INotificationWebService, NotificationWebService>();
            MobileUnity.Register<IDocumentationWebService, DocumentationWebService>();
            // Registered under its own class, so callers resolve UploadService directly rather
            // than through an interface.
            MobileUnity.Register<UploadService, UploadService>();
        }
    }
}
