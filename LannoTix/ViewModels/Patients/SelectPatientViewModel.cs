using LannoTix.Models.Db;

namespace LannoTix.ViewModels.Patients {
    /// <summary>
    /// The patient a form is for, chosen in SelectPatientView; none until chosen.
    /// </summary>
    public class SelectPatientViewModel : ViewModelBase {
        public Patient Patient { get; private set; }

        public bool IsPatientSelected => Patient != null;

        public string PatientName => Patient?.FullName;

        public void SetPatient(Patient patient) {
            Patient = patient;
            // An empty name tells bindings that every property changed.
            RaisePropertyChanged(string.Empty);
        }

        public void ClearPatient() {
            SetPatient(null);
        }
    }
}
