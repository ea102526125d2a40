using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LannoTix.Interfaces;
using LannoTix.Interfaces.WebServices;
using LannoTix.Models.Db;
using Mobile.Core.Helpers;
using Mobile.Core.Models;

namespace LannoTix.ViewModels.Sync {
    public enum SyncStatus {
        New,
        Updated
    }

    /// <summary>
    /// Finds the practice software's patients that the account lacks or holds otherwise, and sends them.
    /// </summary>
    public class SyncPatientViewModel : ViewModelBase {
        private List<(Patient Patient, SyncStatus Status)> _results;
        private PickerItem<SyncStatus?> _selectedSyncStatusFilter;
        private IEnumerable<Patient> _patients;
        private bool _showResults;
        private bool _isBusy;
        private string _message;
        private bool _showProgress;
        private string _progressMessage;
        private double _progress;

        public SyncVerificationViewModel SyncVerificationViewModel { get; } = new SyncVerificationViewModel();

        public List<PickerItem<SyncStatus?>> Filter { get; } = new List<PickerItem<SyncStatus?>> {
            new PickerItem<SyncStatus?>(null, "Tous"),
            new PickerItem<SyncStatus?>(SyncStatus.New, "Nouveaux"),
            new PickerItem<SyncStatus?>(SyncStatus.Updated, "Modifiés")
        };

        /// <summary>
        /// Null until the user picks one, which shows all; a value set before the view has its
        /// view model would make the picker call back into a view without one.
        /// </summary>
        public PickerItem<SyncStatus?> SelectedSyncStatusFilter {
            get => _selectedSyncStatusFilter;
            set => Set(ref _selectedSyncStatusFilter, value);
        }

        public IEnumerable<Patient> Patients {
            get => _patients;
            set => Set(ref _patients, value);
        }

        public bool ShowResults {
            get => _showResults;
            set => Set(ref _showResults, value);
        }

        public bool IsBusy {
            get => _isBusy;
            set => Set(ref _isBusy, value);
        }

        public string Message {
            get => _message;
            set => Set(ref _message, value);
        }

        public bool ShowProgress {
            get => _showProgress;
            set => Set(ref _showProgress, value);
        }

        public string ProgressMessage {
            get => _progressMessage;
            set => Set(ref _progressMessage, value);
        }

        public double Progress {
            get => _progress;
            set => Set(ref _progress, value);
        }

        /// <summary>
        /// The software or its drivers may have changed since the last appearance.
        /// </summary>
        public Task Initialize() {
            return SyncVerificationViewModel.Retry();
        }

        /// <summary>
        /// A practice patient whose id the account lacks is new; one whose name or phone numbers
        /// differ is updated; the others need no sending.
        /// </summary>
        public async Task VerifyPatient() {
            if (IsBusy) {
                return;
            }

            IsBusy = true;
            ISyncWebService service = MobileUnity.Resolve<ISyncWebService>();
            List<Patient> account = await service.Patients();
            if (service.IsSuccess) {
                Dictionary<int, Patient> known = account.ToDictionary(x => x.Id);
                _results = new List<(Patient, SyncStatus)>();
                foreach (Patient patient in await MobileUnity.Resolve<IPracticeSoftware>().Patients()) {
                    if (!known.TryGetValue(patient.Id, out Patient old)) {
                        _results.Add((patient, SyncStatus.New));
                    } else if (old.FullName != patient.FullName || old.PhoneNumbersJson != patient.PhoneNumbersJson) {
                        _results.Add((patient, SyncStatus.Updated));
                    }
                }

                Message = $"{_results.Count(x => x.Status == SyncStatus.New)} nouveau(x) patient(s), {_results.Count(x => x.Status == SyncStatus.Updated)} patient(s) modifié(s).";
                ShowResults = true;
                ToggleUpdated();
            } else {
                Message = "Les patients du compte n'ont pas pu être lus.";
            }

            IsBusy = false;
        }

        /// <summary>
        /// Sends all the patients found (whatever the filter shows), one at a time so that the bar
        /// follows; those the server took leave the list.
        /// </summary>
        public async Task Send() {
            if (_results == null) {
                await VerifyPatient();
            }

            if (IsBusy || _results == null) {
                return;
            }

            IsBusy = ShowProgress = true;
            Progress = 0;
            IAgendaWebService service = MobileUnity.Resolve<IAgendaWebService>();
            var toSend = _results.ToList();
            for (int i = 0; i < toSend.Count; i++) {
                ProgressMessage = $"Envoi de {toSend[i].Patient.FullName} ({i + 1}/{toSend.Count})";
                await service.SavePatient(toSend[i].Patient);
                if (service.IsSuccess) {
                    _results.Remove(toSend[i]);
                }

                Progress = (i + 1) / (double) toSend.Count;
            }

            Message = $"{toSend.Count - _results.Count} patient(s) envoyé(s)" + (_results.Count > 0 ? $", {_results.Count} en échec." : ".");
            ToggleUpdated();
            ShowProgress = IsBusy = false;
        }

        /// <summary>
        /// Switches between the new patients only and all of them.
        /// </summary>
        public void ToggleNew() {
            SelectedSyncStatusFilter = Filter[SelectedSyncStatusFilter?.Key == SyncStatus.New ? 0 : 1];
            ToggleUpdated();
        }

        /// <summary>
        /// Shows the patients of the selected filter.
        /// </summary>
        public void ToggleUpdated() {
            Patients = _results?.Where(x => SelectedSyncStatusFilter?.Key == null || x.Status == SelectedSyncStatusFilter.Key).Select(x => x.Patient).ToList();
        }
    }
}
