using System.Threading.Tasks;
using LannoTix.DataAccessLayer;
using LannoTix.Extensions;
using LannoTix.Interfaces;
using LannoTix.Interfaces.WebServices;
using LannoTix.Models.Db;
using LannoTix.Models.Enums;
using Mobile.Core.Helpers;
using Mobile.Core.Models.Api;

namespace LannoTix.ViewModels.Patients {
    /// <summary>
    /// A new patient: sent to the server, kept in the local database and, when the address book is kept automatically,
    /// added to it.
    /// </summary>
    public class PatientEditViewModel : ViewModelBase {
        public string LastName { get; set; }

        public string FirstName { get; set; }

        public string Phone { get; set; }

        public string OtherPhone { get; set; }

        public async Task<bool> Save() {
            if (string.IsNullOrWhiteSpace(LastName)) {
                MessageBox.SetMessage(MessageType.Error, "Le nom est obligatoire.");
                return false;
            }

            var patient = new Patient { LastName = LastName.Trim(), FirstName = FirstName?.Trim() };
            // The type of each number (mobile, main, other) is read from the number itself.
            patient.PhoneNumbers.AddPhoneNumberWithType(Phone);
            patient.PhoneNumbers.AddPhoneNumberWithType(OtherPhone);
            IAgendaWebService service = MobileUnity.Resolve<IAgendaWebService>();
            IsRunning = true;
            Patient saved = await service.SavePatient(patient);
            IsRunning = false;
            if (!service.IsSuccess) {
                MessageBox.SetMessage(MessageType.Error, "L'enregistrement a échoué, vérifiez votre connexion.");
                return false;
            }

            await DbAccessor.Current.InsertAsync(saved);
            if (UserSettings.PhoneBookSynchronization == PhoneBookSynchronization.Automatic && (saved.PhoneNumbers.Count > 0 || UserSettings.PhoneBookIncludePatientsWithoutPhones)) {
                await MobileUnity.Resolve<IDeviceContactService>().SaveContacts(new[] { saved });
            }

            return true;
        }
    }
}
