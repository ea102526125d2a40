using System.IO;
using System.Threading.Tasks;
using LannoTix.Interfaces.WebServices;
using LannoTix.Models.Api;
using LannoTix.Models.Local;
using Mobile.Core.Helpers;

namespace LannoTix.ViewModels.Documents {
    /// <summary>
    /// One document of the list, with its copy on this device once downloaded.
    /// </summary>
    public class FileViewModel : ViewModelBase {
        private bool _isSelected;

        public FileViewModel(DocumentFile file) {
            File = file;
        }

        public DocumentFile File { get; }

        public string LocalPath => Path.Combine(GlobalSettings.DataFolder, "documents", File.Id.ToString());

        public bool IsDownloaded => System.IO.File.Exists(LocalPath);

        public bool IsSelected {
            get => _isSelected;
            set => Set(ref _isSelected, value);
        }

        /// <summary>
        /// Fetches the document with its content and keeps the copy; null when the server did not
        /// give it.
        /// </summary>
        public async Task<DocumentFile> Download() {
            var file = await MobileUnity.Resolve<IDocumentWebService>().Document(File.Id);
            if (file?.Content != null) {
                Directory.CreateDirectory(Path.GetDirectoryName(LocalPath));
                System.IO.File.WriteAllBytes(LocalPath, file.Content);
            }

            RaisePropertyChanged(nameof(IsDownloaded));
            return file;
        }

        public void DeleteLocally() {
            System.IO.File.Delete(LocalPath);
            RaisePropertyChanged(nameof(IsDownloaded));
        }
    }
}
