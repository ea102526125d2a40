using System.IO;
using System.Linq;
using System.Threading.Tasks;
using LannoTix.Interfaces;
using LannoTix.Interfaces.WebServices;
using Mobile.Core.Helpers;

namespace LannoTix.ViewModels.Sync {
    /// <summary>
    /// Sends the practice software's data files to the server, for when no driver here can read them.
    /// </summary>
    public class UploadViewModel : ViewModelBase {
        private bool _isUploading;
        private double _progress;
        private string _message;

        public bool IsUploading {
            get => _isUploading;
            set => Set(ref _isUploading, value);
        }

        public double Progress {
            get => _progress;
            set => Set(ref _progress, value);
        }

        public string Message {
            get => _message;
            set => Set(ref _message, value);
        }

        /// <summary>
        /// One file at a time, so that Progress follows; stops at the first file the server refuses.
        /// </summary>
        public async Task Upload() {
            IsUploading = true;
            Progress = 0;
            var files = MobileUnity.Resolve<IPracticeSoftware>().DataFiles.ToList();
            var service = MobileUnity.Resolve<IUploadWebService>();
            int sent = 0;
            for (; sent < files.Count; sent++) {
                string name = Path.GetFileName(files[sent]);
                Message = $"Envoi de {name}...";
                await service.Upload(name, "Fichiers du logiciel", null, File.ReadAllBytes(files[sent]));
                if (!service.IsSuccess) {
                    break;
                }

                Progress = (sent + 1) / (double) files.Count;
            }

            Message = sent == files.Count ? $"{sent} fichier(s) envoyé(s)." : $"L'envoi de {Path.GetFileName(files[sent])} a échoué.";
            IsUploading = false;
        }
    }
}
