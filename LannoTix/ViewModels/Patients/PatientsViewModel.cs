/*
 * Loads every patient from the local database once in Initialize, sorted by full name, and keeps
 * them in _all. Each change of Search re-runs Filter, which publishes a new Patients list of the
 * names that contain the search text, ignoring case.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LannoTix.DataAccessLayer;
using LannoTix.Models.Db;

namespace LannoTix.ViewModels.Patients {
    /// <summary>
    /// The patients of the local database by name, narrowed by the search text.
    /// </summary>
    public class PatientsViewModel : ViewModelBase {
        private List<Patient> _all = new List<Patient>();
        private List<Patient> _patients;
        private string _search;

        public string Search {
            get => _search;
            set {
                Set(ref _search, value);
                Filter();
            }
        }

        public List<Patient> Patients {
            get => _patients;
            private set => Set(ref _patients, value);
        }

        public async Task Initialize() {
            _all = (await DbAccessor.Current.Table<Patient>().ToListAsync()).OrderBy(x => x.FullName).ToList();
            Filter();
        }

        private void Filter() {
            // An empty or null Search keeps every patient, and "ann" matches both "Anne" and
            // "Joanna". Before Initialize, _all is empty, so Patients becomes an empty list.
            Patients = _all.Where(x => string.IsNullOrEmpty(Search) || x.FullName.IndexOf(Search, StringComparison.OrdinalIgnoreCase) >= 0).ToList();
        }
    }
}
