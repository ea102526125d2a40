/*
 * Puts a single PatientsListView in a tabbed page and hands it Open as the pick callback. Open
 * offers three actions in a sheet and pushes the matching page with the patient's id.
 */
using System.Threading.Tasks;
using LannoTix.Models.Db;
using LannoTix.ViewModels.Patients;
using LannoTix.Views.Xaml.AppointmentViews;
using LannoTix.Views.Xaml.Documents;
using LannoTix.Views.Xaml.Notes;
using Xamarin.Forms;

namespace LannoTix.Views.Xaml.PatientsView
{
    /// <summary>
    /// The "Patients" tile: the patient list as its one tab; a pick offers what the app does for a patient.
    /// </summary>
    public class PatientsTabbedView : TabbedPage
    {
        public PatientsTabbedView()
        {
            Title = "Patients";
            var list = new PatientsListView(Open);
            list.SetViewModel(new PatientsViewModel());
            Children.Add(list);
        }

        private async Task Open(Patient patient)
        {
            // The case strings must match the button texts exactly. "Retour", a dismissed sheet or
            // any other result matches no case, so nothing opens.
            switch (await DisplayActionSheet(patient.FullName, "Retour", null, "Nouveau RDV", "Nouvelle note", "Documents"))
            {
                case "Nouveau RDV":
                    await Navigation.PushAsync(new NewAppointment(patient.Id, false));
                    break;
                case "Nouvelle note":
                    await Navigation.PushAsync(new CreateOrUpdateNoteView(patient.Id));
                    break;
                case "Documents":
                    await Navigation.PushAsync(new DocumentsView(patient.Id));
                    break;
            }
        }
    }
}
