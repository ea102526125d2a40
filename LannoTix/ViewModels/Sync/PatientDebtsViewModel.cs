/*
 * Lists, per patient, the sessions the practice software still has to bill, once a driver check
 * confirms its data can be read. Initialize runs that check, and the handler set in the
 * constructor reloads the list each time IsSuccess turns true. Refresh joins the billable sessions
 * to the software's patients, dates each card with local appointments and sorts the result through
 * FilterPatientDebts. Read failures land in Error instead of propagating.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LannoTix.DataAccessLayer;
using LannoTix.Interfaces;
using LannoTix.Models;
using LannoTix.Models.Db;
using LannoTix.Models.Sync;
using Mobile.Core.Helpers;
using Mobile.Core.Models;

namespace LannoTix.ViewModels.Sync {
    public enum DebtOrder {
        Name,
        Amount,
        Count,
        Date
    }

    /// <summary>
    /// The patients whose sessions the practice software has yet to bill.
    /// </summary>
    public class PatientDebtsViewModel : ViewModelBase {
        private PickerItem<DebtOrder> _selectedOrder;
        private List<PatientDebt> _patientDebts;
        private string _error;

        public PatientDebtsViewModel() {
            // The list starts sorted by name, the first entry of Order.
            _selectedOrder = Order[0];
            // Loads once the check passes, also when it passes on a retry.
            SyncVerificationViewModel.PropertyChanged += async (sender, e) => {
                // Only an IsSuccess notification carrying true triggers a load, so a failed check
                // leaves the previous list in place.
                if (e.PropertyName == nameof(SyncVerificationViewModel.IsSuccess) && SyncVerificationViewModel.IsSuccess) {
                    await Refresh();
                }
            };
        }

        public SyncVerificationViewModel SyncVerificationViewModel { get; } = new SyncVerificationViewModel();

        public UploadViewModel UploadViewModel => SyncVerificationViewModel.UploadViewModel;

        public List<PickerItem<DebtOrder>> Order { get; } = new List<PickerItem<DebtOrder>> {
            new PickerItem<DebtOrder>(DebtOrder.Name, "Nom"),
            new PickerItem<DebtOrder>(DebtOrder.Amount, "Montant"),
            new PickerItem<DebtOrder>(DebtOrder.Count, "Nombre de séances"),
            new PickerItem<DebtOrder>(DebtOrder.Date, "Rendez-vous")
        };

        public PickerItem<DebtOrder> SelectedOrder {
            get => _selectedOrder;
            set => Set(ref _selectedOrder, value);
        }

        public List<PatientDebt> PatientDebts {
            get => _patientDebts;
            set => Set(ref _patientDebts, value);
        }

        public string Error {
            get => _error;
            set => Set(ref _error, value);
        }

        public Task Initialize() {
            return SyncVerificationViewModel.Retry();
        }

        /// <summary>
        /// One card per patient with sessions to bill; the date is their next appointment in the
        /// agenda, else their latest appointment or session.
        /// </summary>
        public async Task Refresh() {
            try {
                IPracticeSoftware practice = MobileUnity.Resolve<IPracticeSoftware>();
                List<Patient> patients = await practice.Patients();
                // Only cancelled appointments are left out. Local appointments serve only to date
                // each card.
                var appointments = (await DbAccessor.Current.GetAllAsync<Appointment>()).Where(x => x.Status != AppointmentStatus.Cancelled).ToList();
                DateTime now = DateTime.Now;
                // The join drops sessions whose patient id is not among the software's patients.
                // Grouping by patient gives one card each, with the summed amounts and the session
                // count.
                PatientDebts = (from session in await practice.SessionsToBill()
                                join patient in patients on session.PatientId equals patient.Id
                                group session by patient into sessions
                                let dates = appointments.Where(x => x.PatientId == sessions.Key.Id).Select(x => x.StartDateTime).Concat(sessions.Select(x => x.Date)).ToList()
                                select new PatientDebt {
                                    Patient = sessions.Key,
                                    TotalSessions = new SessionsTotal { TotalDouble = sessions.Sum(x => x.Amount) },
                                    AppointmentsToBillCount = sessions.Count(),
                                    NextOrLastAppointmentDate = dates.Where(x => x >= now).OrderBy(x => x).Concat(dates.OrderByDescending(x => x)).First()
                                }).ToList();
                // Error is cleared only on success, so a failure replaces the message and a later
                // success removes it.
                Error = null;
                FilterPatientDebts();
            } catch (Exception e) {
                Error = "Les séances à facturer n'ont pas pu être lues : " + e.Message;
            }
        }

        /// <summary>
        /// Sorts by the selected order: names alphabetically, amounts and counts largest first,
        /// appointments soonest first.
        /// </summary>
        public void FilterPatientDebts() {
            // A null selection falls to the name order. Each case assigns a new sorted list, and a
            // null list stays null through ?.
            switch (SelectedOrder?.Key) {
                case DebtOrder.Amount:
                    PatientDebts = PatientDebts?.OrderByDescending(x => x.TotalSessions.TotalDouble).ToList();
                    break;
                case DebtOrder.Count:
                    PatientDebts = PatientDebts?.OrderByDescending(x => x.AppointmentsToBillCount).ToList();
                    break;
                case DebtOrder.Date:
                    PatientDebts = PatientDebts?.OrderBy(x => x.NextOrLastAppointmentDate).ToList();
                    break;
                default:
                    PatientDebts = PatientDebts?.OrderBy(x => x.Patient.FullName).ToList();
                    break;
            }
        }
    }
}
