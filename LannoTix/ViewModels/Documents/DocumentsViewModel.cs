/*
 * Lists documents from the server through the document web service and wraps each one in a row
 * view model. The sort picker, the selection flags and the server and device deletions all work on
 * the current Documents list. Initialize must run first, as it stores the patient filter that the
 * refresh command and DeleteRemote reload with. Sort reads the current criterion and direction on
 * each call, so both carry over refreshes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using LannoTix.DataAccessLayer;
using LannoTix.Interfaces.WebServices;
using LannoTix.Models.Db;
using LannoTix.Views.UserControls;
using Mobile.Core.Helpers;
using Mobile.Core.Models.Api;
using Xamarin.Forms;

namespace LannoTix.ViewModels.Documents {
    /// <summary>
    /// The documents on the server, all of them or one patient's, sorted and selectable.
    /// </summary>
    public class DocumentsViewModel : ViewModelBase {
        private int _patientId;
        /// <summary>
        /// The criterion last applied; it is compared with the picker's new index to decide the
        /// direction.
        /// </summary>
        private int _sortIndex;
        private string _title = "Documents";
        private List<FileViewModel> _documents = new List<FileViewModel>();
        private bool _isSelecting;
        private bool _isFilterDesc = true;
        private bool _isWorking;

        public DocumentsViewModel() {
            RefreshCommand = new Command(async () => await Initialize(_patientId));
            SortPicker.PropertyChanged += (s, e) => {
                if (e.PropertyName == nameof(PickerViewModel.SelectedIndex)) {
                    // Picking the current criterion again flips the direction; another one starts descending.
                    IsFilterDesc = SortPicker.SelectedIndex != _sortIndex || !IsFilterDesc;
                    // This is updated only after the comparison above, which needs the previous
                    // criterion.
                    _sortIndex = SortPicker.SelectedIndex;
                    Documents = Sort(Documents);
                }
            };
        }

        /// <summary>
        /// Index 0 sorts by received date, and any other index sorts by title.
        /// </summary>
        public PickerViewModel SortPicker { get; } = new PickerViewModel("date", "titre");

        public ICommand RefreshCommand { get; }

        public string Title {
            get => _title;
            private set => Set(ref _title, value);
        }

        public List<FileViewModel> Documents {
            get => _documents;
            private set => Set(ref _documents, value);
        }

        public bool IsSelecting {
            get => _isSelecting;
            private set => Set(ref _isSelecting, value);
        }

        public bool IsFilterDesc {
            get => _isFilterDesc;
            private set => Set(ref _isFilterDesc, value);
        }

        public bool IsWorking {
            get => _isWorking;
            set => Set(ref _isWorking, value);
        }

        /// <summary>
        /// A patientId of 0 lists every document.
        /// </summary>
        public async Task Initialize(int patientId) {
            _patientId = patientId;
            IsWorking = true;
            // With 0 the title keeps its current value.
            if (patientId > 0) {
                Title = "Documents de " + (await DbAccessor.Current.Connection.FindAsync<Patient>(patientId))?.FullName;
            }

            var files = await MobileUnity.Resolve<IDocumentWebService>().Documents(patientId);
            // On failure the old list and selection stay; on success the new rows start
            // unselected.
            if (files == null) {
                MessageBox.SetMessage(MessageType.Error, "Les documents n'ont pas pu être chargés.");
            } else {
                IsSelecting = false;
                Documents = Sort(files.Select(x => new FileViewModel(x)));
            }

            IsWorking = false;
        }

        public async Task DownloadAll() {
            IsRunning = true;
            // Downloads run one after another. A document the server does not give leaves no copy,
            // and the loop goes on.
            foreach (var file in Documents.Where(x => !x.IsDownloaded)) {
                await file.Download();
            }

            IsRunning = false;
        }

        /// <summary>
        /// Removes only the copies on this device; the documents stay on the server.
        /// </summary>
        public Task DeleteLocally() {
            foreach (var file in Selected()) {
                file.DeleteLocally();
            }

            CancelSelection();
            return Task.CompletedTask;
        }

        /// <summary>
        /// Deletes the selected documents from the account, and their copies on this device.
        /// </summary>
        public async Task DeleteRemote() {
            // The selection is taken once, so the rows deleted locally are the ones sent. On
            // failure nothing is removed and the selection stays.
            var selected = Selected();
            var webService = MobileUnity.Resolve<IDocumentWebService>();
            await webService.Delete(selected.Select(x => x.File.Id));
            if (!webService.IsSuccess) {
                MessageBox.SetMessage(MessageType.Error, "Les documents n'ont pas pu être supprimés.");
                return;
            }

            selected.ForEach(x => x.DeleteLocally());
            // The reload rebuilds the rows once the server answers, which also clears the
            // selection.
            await Initialize(_patientId);
        }

        public void UpdateSelection() {
            // Selection mode lasts while at least one row is selected.
            IsSelecting = Selected().Any();
        }

        public void CancelSelection() {
            Documents.ForEach(x => x.IsSelected = false);
            IsSelecting = false;
        }

        private List<FileViewModel> Selected() => Documents.Where(x => x.IsSelected).ToList();

        private List<FileViewModel> Sort(IEnumerable<FileViewModel> files) {
            // Dates and titles are boxed to object so one key function serves both, and the
            // default comparer orders each value as its own type.
            Func<FileViewModel, object> key = x => _sortIndex == 0 ? (object)x.File.Received : x.File.Title;
            return (IsFilterDesc ? files.OrderByDescending(key) : files.OrderBy(key)).ToList();
        }
    }
}
