/*
 * Checks on a background thread whether the practice software is present and which of its drivers
 * exist, then sets the title, text, buttons and IsSuccess that a sync screen binds to.
 * InstallDriver downloads a driver with progress reported into DownloadProgess but does not check
 * again, so Retry has to run afterwards. The shared UploadViewModel offers to send the data files
 * when no driver is available.
 */
using System;
using System.Threading.Tasks;
using LannoTix.Interfaces;
using Mobile.Core.Helpers;

namespace LannoTix.ViewModels.Sync {
    /// <summary>
    /// Checks, before a sync screen shows its content, that the practice software is on this PC and
    /// that a driver can read its data; otherwise says why and offers the driver or sending the files.
    /// </summary>
    public class SyncVerificationViewModel : ViewModelBase {
        private bool _isSuccess;
        private bool _hasOdbcDrivers;
        private bool _hasOledbDrivers;
        private string _softwareMessage;
        private string _title;
        private string _text;
        private bool _showDownloadButton;
        private bool _showUploadButton;
        private double _downloadProgess;
        private bool _isDownloading;

        public bool IsSuccess {
            get => _isSuccess;
            set => Set(ref _isSuccess, value);
        }

        public bool HasOdbcDrivers {
            get => _hasOdbcDrivers;
            set => Set(ref _hasOdbcDrivers, value);
        }

        public bool HasOledbDrivers {
            get => _hasOledbDrivers;
            set => Set(ref _hasOledbDrivers, value);
        }

        public string SoftwareMessage {
            get => _softwareMessage;
            set => Set(ref _softwareMessage, value);
        }

        public string Title {
            get => _title;
            set => Set(ref _title, value);
        }

        public string Text {
            get => _text;
            set => Set(ref _text, value);
        }

        public bool ShowDownloadButton {
            get => _showDownloadButton;
            set => Set(ref _showDownloadButton, value);
        }

        public bool ShowUploadButton {
            get => _showUploadButton;
            set => Set(ref _showUploadButton, value);
        }

        public double DownloadProgess {
            get => _downloadProgess;
            set {
                Set(ref _downloadProgess, value);
                // The percent is derived from DownloadProgess, so its notification is raised here
                // by hand. A value of 0.375 gives 37 because the cast truncates.
                RaisePropertyChanged(nameof(DownloadProgessPercent));
            }
        }

        public int DownloadProgessPercent => (int) (DownloadProgess * 100);

        public bool IsDownloading {
            get => _isDownloading;
            set => Set(ref _isDownloading, value);
        }

        public UploadViewModel UploadViewModel { get; } = new UploadViewModel();

        /// <summary>
        /// true for the Oledb driver, false for Odbc. Once installed, the user checks again.
        /// </summary>
        public async Task InstallDriver(bool oledb) {
            IsDownloading = true;
            DownloadProgess = 0;
            // Progress<double> posts each report to the context captured here, so DownloadProgess
            // is updated where this method was called.
            bool started = await MobileUnity.Resolve<IPracticeSoftware>().InstallDriver(oledb, new Progress<double>(x => DownloadProgess = x));
            IsDownloading = false;
            SoftwareMessage = started ? "Installation lancée : vérifiez à nouveau une fois terminée." : "Le téléchargement du pilote n'a pas pu démarrer.";
        }

        /// <summary>
        /// Either driver is enough to read the practice software's data.
        /// </summary>
        public async Task Retry() {
            IsRefreshing = true;
            IPracticeSoftware practice = MobileUnity.Resolve<IPracticeSoftware>();
            (string name, bool oledb, bool odbc) = await Task.Run(() => practice.Name is string found ? (found, practice.HasOledbDrivers, practice.HasOdbcDrivers) : (null, false, false));
            HasOledbDrivers = oledb;
            HasOdbcDrivers = odbc;
            // Download and upload are offered only when the software is found but neither driver
            // is. With no software, nothing is offered.
            ShowDownloadButton = ShowUploadButton = name != null && !oledb && !odbc;
            Title = name == null ? "Logiciel introuvable" : "Pilote manquant";
            Text = name == null ? "Aucun logiciel de gestion n'a été trouvé sur ce poste." : "Installez le pilote Oledb ou Odbc pour lire ses données, ou envoyez-nous ses fichiers.";
            SoftwareMessage = name == null ? null : "Logiciel trouvé : " + name;
            // IsSuccess is set after the texts, so handlers that react to it find the messages
            // already in place.
            IsSuccess = oledb || odbc;
            IsRefreshing = false;
        }
    }
}
