using System.Linq;
using System.Threading.Tasks;
using LannoTix.Models.Db;
using LannoTix.ViewModels.Patients;
using Mobile.Core.Helpers;
using Mobile.Core.Interfaces;

namespace LannoTix.Views.Xaml.PatientsView
{
    /// <summary>
    /// The office's contacts: the patients with their phones; a pick offers to call one of the numbers.
    /// </summary>
    public class PhoneBookView : PatientsListView
    {
        public PhoneBookView() : base(null)
        {
            Title = "Annuaire";
            SetViewModel(new PatientsViewModel());
        }

        protected override async Task Picked(Patient patient)
        {
            var phones = patient.PhoneNumbers.Select(x => x.Phone).ToArray();
            var phone = await DisplayActionSheet(patient.FullName, "Retour", null, phones);
            if (phones.Contains(phone))
            {
                MobileUnity.Resolve<IDeviceApi>().Phone(phone);
            }
        }
    }
}
