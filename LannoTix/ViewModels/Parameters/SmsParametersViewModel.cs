/*
 * Mirrors the SMS settings in bindable properties. Initialize copies them from UserSettings,
 * SaveSettings copies them back and saves, and Send posts the stored UserSettings to the server,
 * so edits reach the server only after SaveSettings. Initialize rebuilds the per-physician SIM
 * table from the office physicians and the rows saved as JSON; only each row's physician id and
 * two SIM ticks go back into JSON. ActivateAutomaticReminders turns the reminder flag back off
 * when sending is impossible or permission is refused, then saves at once.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LannoTix.Interfaces;
using LannoTix.Interfaces.WebServices;
using LannoTix.Models.Api;
using LannoTix.Models.Enums;
using LannoTix.Models.Local;
using LannoTix.Services;
using Mobile.Core.Helpers;
using Mobile.Core.Models;
using Newtonsoft.Json;

namespace LannoTix.ViewModels.Parameters {
    /// <summary>
    /// A copy of the SMS settings: loaded from UserSettings on appearing, written back on leaving.
    /// The texts take the %%d, %%p and %%c placeholders that SmsService.FormatSmsText fills.
    /// </summary>
    public class SmsParametersViewModel : ViewModelBase {
        /// <summary>
        /// Backing fields for the properties below; each setter passes its field to Set.
        /// </summary>
        private bool _isAutoSmsReminderActivated, _showSmsReminderNotification, _sendSmsForNotConfirmed, _excludeHome, _splitSmsBulk, _sendOfficeReminder;
        private bool _useMorphing, _isCustomSmsReminderText, _isCustomSmsBillReminderProposalText, _isCustomSmsProposalText;
        private int _delayBetweenSms, _smsBulkLength;
        private string _morphingTailText, _customSmsReminderText, _customSmsBillReminderText, _customSmsProposalText;
        private PickerItem<MobileSmsTrigger> _selectedTrigger;
        private PickerItem<int> _selectedSim;
        private List<SimMappingItem> _simMapping;

        /// <summary>
        /// Automatic reminders go out only from the SMS app.
        /// </summary>
        public bool CanConfigureSms => AppConfig.IsSmsApp;

        public bool IsAutoSmsReminderActivated { get => _isAutoSmsReminderActivated; set => Set(ref _isAutoSmsReminderActivated, value); }

        public bool ShowSmsReminderNotification { get => _showSmsReminderNotification; set => Set(ref _showSmsReminderNotification, value); }

        public bool SendSmsForNotConfirmed { get => _sendSmsForNotConfirmed; set => Set(ref _sendSmsForNotConfirmed, value); }

        public bool ExcludeHome { get => _excludeHome; set => Set(ref _excludeHome, value); }

        public int DelayBetweenSms { get => _delayBetweenSms; set => Set(ref _delayBetweenSms, value); }

        /// <summary>
        /// Only these two triggers can be picked. Initialize needs the stored trigger to be one of
        /// them, because First throws when nothing matches.
        /// </summary>
        public List<PickerItem<MobileSmsTrigger>> Trigger { get; } = new List<PickerItem<MobileSmsTrigger>> {
            new PickerItem<MobileSmsTrigger>(MobileSmsTrigger.Afternoon, "L'après-midi, pour les rendez-vous du lendemain"),
            new PickerItem<MobileSmsTrigger>(MobileSmsTrigger.Morning, "Le matin, pour les rendez-vous du jour"),
        };

        public PickerItem<MobileSmsTrigger> SelectedTrigger { get => _selectedTrigger; set => Set(ref _selectedTrigger, value); }

        public bool SplitSmsBulk { get => _splitSmsBulk; set => Set(ref _splitSmsBulk, value); }

        public int SmsBulkLength { get => _smsBulkLength; set => Set(ref _smsBulkLength, value); }

        /// <summary>
        /// The phone's SIMs; with one or none, its picker and the SIM 2 column stay hidden.
        /// </summary>
        public List<PickerItem<int>> SimList { get; } = (MobileUnity.Resolve<IDeviceSmsService>()?.SimNames() ?? new List<string>()).Select((x, i) => new PickerItem<int>(i + 1, x)).ToList();

        /// <summary>
        /// SimList keys are 1-based positions in the names list, so two SIM names give keys 1 and 2
        /// and make this true.
        /// </summary>
        public bool HasManySim => SimList.Count > 1;

        public bool ShowSimSelection => HasManySim;

        public PickerItem<int> SelectedSim { get => _selectedSim; set => Set(ref _selectedSim, value); }

        public bool SendOfficeReminder { get => _sendOfficeReminder; set => Set(ref _sendOfficeReminder, value); }

        /// <summary>
        /// One row per listed physician, built by Initialize; null until then.
        /// </summary>
        public List<SimMappingItem> SimMapping { get => _simMapping; set => Set(ref _simMapping, value); }

        public bool UseMorphing { get => _useMorphing; set => Set(ref _useMorphing, value); }

        public string MorphingTailText { get => _morphingTailText; set => Set(ref _morphingTailText, value); }

        public bool IsCustomSmsReminderText { get => _isCustomSmsReminderText; set => Set(ref _isCustomSmsReminderText, value); }

        public string CustomSmsReminderText { get => _customSmsReminderText; set => Set(ref _customSmsReminderText, value); }

        public bool IsCustomSmsBillReminderProposalText { get => _isCustomSmsBillReminderProposalText; set => Set(ref _isCustomSmsBillReminderProposalText, value); }

        public string CustomSmsBillReminderText { get => _customSmsBillReminderText; set => Set(ref _customSmsBillReminderText, value); }

        public bool IsCustomSmsProposalText { get => _isCustomSmsProposalText; set => Set(ref _isCustomSmsProposalText, value); }

        public string CustomSmsProposalText { get => _customSmsProposalText; set => Set(ref _customSmsProposalText, value); }

        /// <summary>
        /// All the work is synchronous; the completed task only lets callers await it.
        /// </summary>
        public Task Initialize() {
            UserSettings settings = UserSettings;
            IsAutoSmsReminderActivated = settings.IsAutoSmsReminderActivated;
            ShowSmsReminderNotification = settings.ShowSmsReminderNotification;
            SendSmsForNotConfirmed = settings.SendSmsForNotConfirmed;
            ExcludeHome = settings.ExcludeHome;
            DelayBetweenSms = settings.DelayBetweenSms;
            SelectedTrigger = Trigger.First(x => x.Key == settings.MobileSmsTrigger);
            SplitSmsBulk = settings.SplitSmsBulk;
            SmsBulkLength = settings.SmsBulkLength;
            // A stored SIM the phone no longer lists, such as 2 on a single-SIM phone, falls back
            // to the first SIM. With no SIMs at all the selection is null, and SaveSettings then
            // stores 1.
            SelectedSim = SimList.FirstOrDefault(x => x.Key == settings.SelectedSim) ?? SimList.FirstOrDefault();
            SendOfficeReminder = settings.SendOfficeReminder;
            UseMorphing = settings.UseMorphing;
            MorphingTailText = settings.MorphingTailText;
            IsCustomSmsReminderText = settings.IsCustomSmsReminderText;
            // An unset text starts from the default one, for the user to edit.
            CustomSmsReminderText = settings.CustomSmsReminderText ?? AppConfig.ReminderSmsText;
            IsCustomSmsBillReminderProposalText = settings.IsCustomSmsBillReminderProposalText;
            // When unset, the bill reminder text also starts from the reminder default.
            CustomSmsBillReminderText = settings.CustomSmsBillReminderText ?? AppConfig.ReminderSmsText;
            IsCustomSmsProposalText = settings.IsCustomSmsProposalText;
            CustomSmsProposalText = settings.CustomSmsProposalText ?? AppConfig.SuggestionSmsText;
            // Saved rows are kept by physician id; a physician new to the office gets SIM 1. As in
            // the summaries, only physicians with reader access are listed.
            List<SimMappingItem> saved = JsonConvert.DeserializeObject<List<SimMappingItem>>(settings.SimMappingJson ?? "[]");
            SimMapping = (settings.OfficePhysicians?.Physicians ?? new List<OfficePhysician>()).Where(x => x.HasReaderAccess).Select(x => {
                // Saved rows keep their ticks, and FullName and HasManySim are refreshed each time
                // because they are not in the JSON. For example, with rows saved for physicians A
                // and B and an office now listing B and C, B keeps its ticks, C gets SIM 1 only,
                // and A's row is dropped; the next SaveSettings writes just B and C.
                SimMappingItem item = saved.FirstOrDefault(s => s.PhysicianId == x.Id) ?? new SimMappingItem { PhysicianId = x.Id };
                item.FullName = x.Name;
                item.HasManySim = HasManySim;
                return item;
            }).ToList();
            return Task.CompletedTask;
        }

        /// <summary>
        /// Writes every property back, so Initialize must run first; otherwise each setting is
        /// overwritten with a default value.
        /// </summary>
        public void SaveSettings() {
            UserSettings settings = UserSettings;
            settings.IsAutoSmsReminderActivated = IsAutoSmsReminderActivated;
            settings.ShowSmsReminderNotification = ShowSmsReminderNotification;
            settings.SendSmsForNotConfirmed = SendSmsForNotConfirmed;
            settings.ExcludeHome = ExcludeHome;
            settings.DelayBetweenSms = DelayBetweenSms;
            // A missing trigger keeps the stored one.
            settings.MobileSmsTrigger = SelectedTrigger?.Key ?? settings.MobileSmsTrigger;
            settings.SplitSmsBulk = SplitSmsBulk;
            settings.SmsBulkLength = SmsBulkLength;
            // A missing SIM selection is stored as 1.
            settings.SelectedSim = SelectedSim?.Key ?? 1;
            settings.SendOfficeReminder = SendOfficeReminder;
            // FullName and HasManySim are marked JsonIgnore, so the JSON keeps only PhysicianId,
            // Sim1 and Sim2 for each row.
            settings.SimMappingJson = JsonConvert.SerializeObject(SimMapping);
            settings.UseMorphing = UseMorphing;
            settings.MorphingTailText = MorphingTailText;
            settings.IsCustomSmsReminderText = IsCustomSmsReminderText;
            settings.CustomSmsReminderText = CustomSmsReminderText;
            settings.IsCustomSmsBillReminderProposalText = IsCustomSmsBillReminderProposalText;
            settings.CustomSmsBillReminderText = CustomSmsBillReminderText;
            settings.IsCustomSmsProposalText = IsCustomSmsProposalText;
            settings.CustomSmsProposalText = CustomSmsProposalText;
            settings.Save();
        }

        /// <summary>
        /// Tells the server how this phone sends reminders.
        /// </summary>
        public Task Send() {
            // Reads UserSettings rather than these properties, so SaveSettings must run first for
            // the current edits to be sent.
            return MobileUnity.Resolve<IAccountWebService>().SendSmsSettings(UserSettings);
        }

        /// <summary>
        /// The three boxes that call this pass the automatic-reminder flag: reminders stay on only
        /// where SMS can be sent and the permission is granted. Saved at once, so the next
        /// background pass follows.
        /// </summary>
        public async Task ActivateAutomaticReminders(bool value) {
            // With value false nothing is checked. With true, a phone that cannot send SMS unticks
            // the box without asking for permission, and a refused permission unticks it too.
            if (value && !(SmsService.CanSendSms() && await SmsService.AskPermissions())) {
                IsAutoSmsReminderActivated = false;
            }

            // Saves every setting on the page, not only the reminder flag.
            SaveSettings();
        }
    }
}
