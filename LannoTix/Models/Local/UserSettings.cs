using System;
using LannoTix.DataAccessLayer;
using LannoTix.Models.Api;
using LannoTix.Models.Enums;
using Newtonsoft.Json;
using SQLite;

namespace LannoTix.Models.Local
{
    /// <summary>
    /// The signed-in user's settings: the single row of a table in that user's database.
    /// </summary>
    public class UserSettings
    {
        /// <summary>
        /// Null until Initialize.
        /// </summary>
        public static UserSettings Current { get; private set; }

        [PrimaryKey]
        public int Id { get; set; } = 1;

        public bool HasConfiguredApplication { get; set; }

        public bool IsDevelopper { get; set; }

        public bool HasPopNotificationsParameters { get; set; }

        public bool HasRequestNotificationsOnIos { get; set; }

        public bool HasSeenNewSmsView { get; set; }

        public bool HideDocumentSlider { get; set; }

        public DateTime LastDocumentSliderView { get; set; }

        public bool SyncOffice { get; set; }

        public bool HideCancelledAppointments { get; set; }

        public bool HideAvailableAppointments { get; set; }

        public bool HidePhysicianNotifications { get; set; }

        public int AgendaStartHour { get; set; } = 7;

        public int AgendaEndHour { get; set; } = 20;

        public int AgendaDayCountPortrait { get; set; } = 1;

        public int AgendaDayCountLandscape { get; set; } = 5;

        public int AgendaLineHeight { get; set; } = 60;

        /// <summary>
        /// Slots an hour is divided into: 4 gives quarters of an hour.
        /// </summary>
        public int AgendaStep { get; set; } = 4;

        public PhoneBookSynchronization PhoneBookSynchronization { get; set; }

        public bool PhoneBookIncludePatientsWithoutPhones { get; set; }

        public bool IsAutoSmsReminderActivated { get; set; }

        public bool ShowSmsReminderNotification { get; set; }

        public bool SendOfficeReminder { get; set; }

        public bool SendSmsForNotConfirmed { get; set; }

        public bool ExcludeHome { get; set; }

        public MobileSmsTrigger MobileSmsTrigger { get; set; }

        /// <summary>
        /// Seconds between two messages of one send; a negative value means one second.
        /// </summary>
        public int DelayBetweenSms { get; set; }

        public bool IsCustomSmsReminderText { get; set; }

        public string CustomSmsReminderText { get; set; }

        public bool SplitSmsBulk { get; set; }

        public int SmsBulkLength { get; set; }

        /// <summary>
        /// Which SIM sends each office physician's reminders (SmsParametersView's table, as JSON).
        /// </summary>
        public string SimMappingJson { get; set; }

        /// <summary>
        /// The SIM (from 1) that sends when no physician's SIM applies.
        /// </summary>
        public int SelectedSim { get; set; } = 1;

        public bool UseMorphing { get; set; }

        public string MorphingTailText { get; set; }

        public bool IsCustomSmsBillReminderProposalText { get; set; }

        public string CustomSmsBillReminderText { get; set; }

        public bool IsCustomSmsProposalText { get; set; }

        public string CustomSmsProposalText { get; set; }

        public string LastMessageSmsSummary { get; set; }

        public AppointmentSummaryCriteria AppointmentSummaryCriteria { get; set; }

        public string AppointmentSummaryPhysician { get; set; }

        [Ignore]
        public OfficePhysicians OfficePhysicians { get; set; }

        /// <summary>
        /// The column that stores OfficePhysicians.
        /// </summary>
        public string OfficePhysiciansJson
        {
            get => JsonConvert.SerializeObject(OfficePhysicians);
            set => OfficePhysicians = JsonConvert.DeserializeObject<OfficePhysicians>(value ?? "null");
        }

        /// <summary>
        /// Opens the user's database if it is not the open one, then loads the settings; a user
        /// without saved settings gets the defaults.
        /// </summary>
        public static void Initialize(string username)
        {
            DbAccessor.Current.Open(username);
            Current = DbAccessor.Current.Locked(db => db.Find<UserSettings>(1)) ?? new UserSettings();
        }

        public void Save()
        {
            DbAccessor.Current.Locked(db => db.InsertOrReplace(this));
        }
    }
}
