using System;
using System.Threading.Tasks;
using LannoTix.Models.Db;
using LannoTix.ViewModels.Patients;
using Xamarin.Forms;

namespace LannoTix.Views.Xaml.PatientsView
{
    /// <summary>
    /// The patient picker SelectPatientView shows modally: the pick is passed on, then the page closes.
    /// </summary>
    public class SelectPatientPopupView : PatientsListView
    {
        public SelectPatientPopupView(Func<Patient, Task> callback) : base(callback)
        {
            SetViewModel(new PatientsViewModel());
            Root.Children.Add(new Button { Text = "Fermer", Command = new Command(async () => await Navigation.PopModalAsync()) });
        }

        protected override async Task Picked(Patient patient)
        {
            await base.Picked(patient);
            await Navigation.PopModalAsync();
        }
    }
}
