using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using LannoTix.DataAccessLayer;
using LannoTix.Interfaces.WebServices;
using LannoTix.Models.Db;
using LannoTix.Models.Enums;
using LannoTix.ViewModels.Parameters;
using Mobile.Core.Helpers;
using Mobile.Core.Models.Api;

namespace LannoTix.ViewModels {
    /// <summary>
    /// Fills the user's local database from the server. Everything is downloaded before any table
    /// is replaced, so a failed call leaves the local data as it was.
    /// </summary>
    public class SynchronizationViewModel : ViewModelBase {
        private readonly bool _isBackground;
        private double _progress;
        private double _step;

        /// <summary>
        /// In the background a failure throws, so the caller's trace records it; otherwise it is
        /// shown in the message box.
        /// </summary>
        public SynchronizationViewModel(bool isBackground) {
            _isBackground = isBackground;
        }

        /// <summary>
        /// From 0 to 1, one step per download and one for storing.
        /// </summary>
        public double Progress {
            get => _progress;
            set => Set(ref _progress, value);
        }

        /// <summary>
        /// Patients, appointments (the whole office's when the agenda shows the office) and notes.
        /// </summary>
        public Task RefreshAll() {
            return Refresh(UserSettings?.SyncOffice == true, true);
        }

        /// <summary>
        /// Only what office reminders need: the patients and the whole office's appointments.
        /// </summary>
        public Task RefreshOffice() {
            return Refresh(true, false);
        }

        private async Task Refresh(bool isForOffice, bool withNotes) {
            IsRunning = true;
            Progress = 0;
            _step = withNotes ? 0.25 : 1 / 3.0;
            try {
                ISyncWebService service = MobileUnity.Resolve<ISyncWebService>();
                List<Patient> patients = await Download(service, service.Patients);
                List<Appointment> appointments = await Download(service, () => service.Appointments(isForOffice));
                List<Note> notes = withNotes ? await Download(service, service.Notes) : null;
                await DbAccessor.Current.ReplaceAllAsync(patients);
                await DbAccessor.Current.ReplaceAllAsync(appointments);
                if (notes != null) {
                    await DbAccessor.Current.ReplaceAllAsync(notes);
                }

                if (UserSettings.PhoneBookSynchronization == PhoneBookSynchronization.Automatic) {
                    await new PhoneBookParametersViewModel().AddAllContacts();
                }

                Progress = 1;
            } catch (Exception) when (!_isBackground) {
                MessageBox.SetMessage(MessageType.Error, "La synchronisation a échoué.");
            } finally {
                IsRunning = false;
            }
        }

        private async Task<T> Download<T>(ISyncWebService service, Func<Task<T>> call) {
            T result = await call();
            if (!service.IsSuccess) {
                throw new InvalidOperationException("Le serveur n'a pas répondu.");
            }

            Progress += _step;
            return result;
        }
    }
}
