using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LannoTix.DataAccessLayer;
using LannoTix.Extensions;
using LannoTix.Interfaces.Views;
using LannoTix.Models.Db;
using LannoTix.Models.Local;
using LannoTix.Services;
using LannoTix.ViewModels.Patients;
using Mobile.Core.Helpers;
using Mobile.Core.Models.Api;
using Xamarin.Essentials;

namespace LannoTix.ViewModels.Documents {
    /// <summary>
    /// The new-document form: its photos are copied into the cache, then queued to the UploadService.
    /// </summary>
    public class NewDocumentViewModel : ViewModelBase, IHaveAttachments {
        private readonly List<LocalFileData> _photos = new List<LocalFileData>();

        public string Title { get; set; }

        public SelectPatientViewModel SelectPatient { get; } = new SelectPatientViewModel();

        public string PhotoNames => _photos.Any() ? string.Join("\n", _photos.Select(x => x.Name)) : "Aucune photo.";

        public async Task Initialize(int? patientId) {
            if (patientId > 0) {
                SelectPatient.SetPatient(await DbAccessor.Current.Connection.FindAsync<Patient>(patientId.Value));
            }
        }

        public async Task AddAttachment(FileResult photo) {
            _photos.Add(await photo.ToLocalFileData());
            RaisePropertyChanged(nameof(PhotoNames));
        }

        /// <summary>
        /// One upload per photo, titled after its photo when the title is empty; false, with the
        /// reason shown, without a photo.
        /// </summary>
        public async Task<bool> Send() {
            if (!_photos.Any()) {
                MessageBox.SetMessage(MessageType.Warning, "Ajoutez au moins une photo.");
                return false;
            }

            IsRunning = true;
            foreach (var photo in _photos) {
                await MobileUnity.Resolve<UploadService>().Add(new UploadFile {
                    Title = string.IsNullOrWhiteSpace(Title) ? photo.Name : Title, FileName = photo.Name, Path = photo.Path, PatientId = SelectPatient.Patient?.Id
                });
            }

            IsRunning = false;
            return true;
        }
    }
}
