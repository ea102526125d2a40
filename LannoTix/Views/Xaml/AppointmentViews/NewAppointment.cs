using System;
using System.Threading.Tasks;
using LannoTix.DataAccessLayer;
using LannoTix.Models.Db;
using LannoTix.Models.Local;
using LannoTix.ViewModels.Agenda;
using LannoTix.Views.Xaml.Agenda.NewSlotViews;

namespace LannoTix.Views.Xaml.AppointmentViews
{
    /// <summary>
    /// A new appointment of the signed-in physician for the patient picked, at the next hour unless changed. Opened
    /// from home (through the patient list), saving goes back to home.
    /// </summary>
    public class NewAppointment : NewSlotAddPatientView
    {
        private readonly int _patientId;
        private readonly bool _fromHome;

        public NewAppointment(int patientId, bool fromHome)
            : base(new NewSlotViewModel(DateTime.Today.AddHours(DateTime.Now.Hour + 1), UserSettings.Current.OfficePhysicians?.Current?.Id, false), "Nouveau RDV")
        {
            _patientId = patientId;
            _fromHome = fromHome;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Appearing again after the patient picker keeps the patient chosen there.
            if (!ViewModel.SelectPatient.IsPatientSelected)
            {
                ViewModel.SelectPatient.SetPatient(await DbAccessor.Current.Connection.FindAsync<Patient>(_patientId));
            }
        }

        protected override Task Close()
        {
            return _fromHome ? Navigation.PopToRootAsync() : Navigation.PopAsync();
        }
    }
}
