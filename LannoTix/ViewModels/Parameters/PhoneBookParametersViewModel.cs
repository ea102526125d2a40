using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LannoTix.DataAccessLayer;
using LannoTix.Interfaces;
using LannoTix.Models.Db;
using LannoTix.Models.Enums;
using Mobile.Core.Helpers;
using Mobile.Core.Models;

namespace LannoTix.ViewModels.Parameters {
    /// <summary>
    /// Keeps the patients in the device's address book: not at all, automatically (written when chosen, when the rule
    /// changes, after each sync and for each patient created in the app) or by hand (the page's buttons). A false result means that
    /// contact access was refused.
    /// </summary>
    public class PhoneBookParametersViewModel : ViewModelBase {
        private PickerItem<PhoneBookSynchronization> _selectedPhoneBookPicker;
        private bool _showManualActions;

        public PhoneBookParametersViewModel() {
            SelectedPhoneBookPicker = PhoneBookPickerItems.First(x => x.Key == UserSettings.PhoneBookSynchronization);
            PhoneBookIncludePatientsWithoutPhones = UserSettings.PhoneBookIncludePatientsWithoutPhones;
        }

        public List<PickerItem<PhoneBookSynchronization>> PhoneBookPickerItems { get; } = new List<PickerItem<PhoneBookSynchronization>> {
            new PickerItem<PhoneBookSynchronization>(PhoneBookSynchronization.None, "Désactivée"),
            new PickerItem<PhoneBookSynchronization>(PhoneBookSynchronization.Automatic, "Automatique"),
            new PickerItem<PhoneBookSynchronization>(PhoneBookSynchronization.Manual, "Manuelle")
        };

        public PickerItem<PhoneBookSynchronization> SelectedPhoneBookPicker {
            get => _selectedPhoneBookPicker;
            set {
                Set(ref _selectedPhoneBookPicker, value);
                ShowManualActions = value?.Key == PhoneBookSynchronization.Manual;
            }
        }

        public bool ShowManualActions {
            get => _showManualActions;
            private set => Set(ref _showManualActions, value);
        }

        public bool PhoneBookIncludePatientsWithoutPhones { get; set; }

        private static IDeviceContactService Contacts => MobileUnity.Resolve<IDeviceContactService>();

        /// <summary>
        /// A refused access puts the choice back to none (which raises the picker's change again, harmlessly).
        /// </summary>
        public async Task<bool> SetPhoneBookSynchronization() {
            if (SelectedPhoneBookPicker.Key == PhoneBookSynchronization.Automatic && !await AddAllContacts()) {
                SelectedPhoneBookPicker = PhoneBookPickerItems[0];
                return false;
            }

            UserSettings.PhoneBookSynchronization = SelectedPhoneBookPicker.Key;
            UserSettings.Save();
            return true;
        }

        public async Task<bool> AddAllContacts() {
            List<Patient> patients = await DbAccessor.Current.Table<Patient>().ToListAsync();
            return await Contacts.SaveContacts(patients.Where(x => PhoneBookIncludePatientsWithoutPhones || x.PhoneNumbers.Count > 0));
        }

        public Task<bool> DeleteAllContacts() {
            return Contacts.DeleteContacts();
        }

        /// <summary>
        /// The rule changed: it is saved and, unless the address book is left alone, its contacts are written again.
        /// </summary>
        public async Task<bool> ResetContacts() {
            UserSettings.PhoneBookIncludePatientsWithoutPhones = PhoneBookIncludePatientsWithoutPhones;
            UserSettings.Save();
            return UserSettings.PhoneBookSynchronization == PhoneBookSynchronization.None || await DeleteAllContacts() && await AddAllContacts();
        }
    }
}
