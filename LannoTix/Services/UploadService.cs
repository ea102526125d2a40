using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using LannoTix.DataAccessLayer;
using LannoTix.Interfaces.WebServices;
using LannoTix.Models.Enums;
using LannoTix.Models.Local;
using LannoTix.ViewModels;
using LannoTix.ViewModels.Documents;
using Mobile.Core.Helpers;

namespace LannoTix.Services
{
    /// <summary>
    /// The queue of documents waiting for the server, one instance shared by the pages that use it.
    /// It is a table of the user's database, so photos taken offline are sent later.
    /// </summary>
    public class UploadService : ViewModelBase
    {
        private string _username;

        /// <summary>
        /// Tells the documents page that a document reached the server since it last looked.
        /// </summary>
        public static bool HasNewUpload { get; set; }

        public ObservableCollection<UploadFileViewModel> Queue { get; } = new ObservableCollection<UploadFileViewModel>();

        public bool HasElem => Queue.Any();

        public bool CanSendAll => IsConnected && Queue.Any(x => x.CanRetry);

        public bool CanClean => Queue.Any(x => x.UploadStatus == UploadStatus.Uploaded);

        /// <summary>
        /// Loads the signed-in user's queue the first time, and again after a change of user.
        /// </summary>
        public async Task Initialize()
        {
            if (_username != DbAccessor.Current.Username)
            {
                _username = DbAccessor.Current.Username;
                await DbAccessor.Current.Connection.CreateTableAsync<UploadFile>();
                Queue.Clear();
                foreach (var file in await DbAccessor.Current.GetAllAsync<UploadFile>())
                {
                    Queue.Add(new UploadFileViewModel(file));
                }
            }

            RaisePropertyChanged(string.Empty);
        }

        /// <summary>
        /// Queues the document and sends it at once when online.
        /// </summary>
        public async Task Add(UploadFile file)
        {
            await Initialize();
            await DbAccessor.Current.InsertAsync(file);
            var item = new UploadFileViewModel(file);
            Queue.Add(item);
            await Retry(item);
        }

        /// <summary>
        /// Sends every document still waiting or failed.
        /// </summary>
        public async Task Retry()
        {
            foreach (var item in Queue.Where(x => x.CanRetry).ToList())
            {
                await Retry(item);
            }
        }

        /// <summary>
        /// A document being sent or already sent is left alone, so a double tap sends it once; offline
        /// it keeps waiting.
        /// </summary>
        public async Task Retry(UploadFileViewModel item)
        {
            if (item.CanRetry && IsConnected)
            {
                await SetStatus(item, UploadStatus.Uploading);
                var file = item.UploadFile;
                var webService = MobileUnity.Resolve<IUploadWebService>();
                var sent = false;
                if (File.Exists(file.Path))
                {
                    await webService.Upload(file.FileName, file.Title, file.PatientId, File.ReadAllBytes(file.Path));
                    sent = webService.IsSuccess;
                }

                HasNewUpload |= sent;
                await SetStatus(item, sent ? UploadStatus.Uploaded : UploadStatus.Failed);
            }

            RaisePropertyChanged(string.Empty);
        }

        /// <summary>
        /// Takes the sent documents out of the queue; their cached photos stay, as another queued
        /// photo may share the file.
        /// </summary>
        public void Clean()
        {
            foreach (var item in Queue.Where(x => x.UploadStatus == UploadStatus.Uploaded).ToList())
            {
                Queue.Remove(item);
                DbAccessor.Current.Locked(db => db.Delete(item.UploadFile));
            }

            RaisePropertyChanged(string.Empty);
        }

        private async Task SetStatus(UploadFileViewModel item, UploadStatus status)
        {
            item.UploadStatus = status;
            await DbAccessor.Current.UpdateAsync(item.UploadFile);
        }
    }
}
