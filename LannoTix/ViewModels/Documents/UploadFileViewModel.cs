using LannoTix.Models.Enums;
using LannoTix.Models.Local;

namespace LannoTix.ViewModels.Documents {
    /// <summary>
    /// One row of the upload queue.
    /// </summary>
    public class UploadFileViewModel : ViewModelBase {
        public UploadFileViewModel(UploadFile uploadFile) {
            UploadFile = uploadFile;
        }

        public UploadFile UploadFile { get; }

        public UploadStatus UploadStatus {
            get => UploadFile.Status;
            set {
                UploadFile.Status = value;
                RaisePropertyChanged(string.Empty);
            }
        }

        /// <summary>
        /// Waiting or failed: the row offers to send it instead of showing the gauge.
        /// </summary>
        public bool CanRetry => UploadStatus == UploadStatus.Waiting || UploadStatus == UploadStatus.Failed;

        /// <summary>
        /// The gauge's percentage: the upload reports no progress, so it fills once the server has the file.
        /// </summary>
        public float CorrectedProgress => UploadStatus == UploadStatus.Uploaded ? 100 : 0;
    }
}
