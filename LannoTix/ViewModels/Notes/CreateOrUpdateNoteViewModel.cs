/*
 * Fills one note form from a patient, a stored note or a stored appointment, then writes the edits
 * back. Send and an appointment's Delete go through Save, which posts to the server first and
 * stores the server's answer in the local database only when that answer is not null. The two
 * modes share the fields: a note edits _note in full, while an appointment edits only
 * _appointment's description, which Delete clears. For an existing note or appointment,
 * InitializeNote must run before Save because it loads _note or _appointment. Each initializer
 * ends with one change notification for every property, so the page rereads the mode and the
 * values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LannoTix.DataAccessLayer;
using LannoTix.Interfaces.WebServices;
using LannoTix.Models.Db;
using LannoTix.ViewModels.Patients;
using Mobile.Core.Helpers;
using Mobile.Core.Interfaces;
using Mobile.Core.Models;
using Mobile.Core.Models.Api;
using Mobile.Core.Views.Materials;

namespace LannoTix.ViewModels.Notes {
    /// <summary>
    /// The note form: a new note (for a patient, for "Mes notes" or for an agenda day), an existing
    /// note, or an appointment's note (its description). The initializers also tell the page that
    /// the mode (title, edition, appointment) changed.
    /// </summary>
    public class CreateOrUpdateNoteViewModel : ViewModelBase {
        /// <summary>
        /// A new note starts from an empty Note that Save fills; InitializeNote replaces it with
        /// the stored note.
        /// </summary>
        private Note _note = new Note();
        /// <summary>
        /// Set only by InitializeNote in appointment mode, and read by Save only in that mode.
        /// </summary>
        private Appointment _appointment;

        public CreateOrUpdateNoteViewModel() {
            // Defaults are set here and not in Initialize, which runs after the agenda has set the
            // date, the agenda tick and the physician.
            Date = MobileUnity.Resolve<IDateTimeService>().Now;
            // Field initializers run before the constructor body, so Colors is already filled and
            // the default colour is its first item, white.
            SelectedColor = Colors[0];
        }

        public string Title => IsEdition ? "Modifier la note" : "Nouvelle note";

        public bool IsEdition { get; private set; }

        public bool IsAppointment { get; private set; }

        /// <summary>
        /// An appointment's patient comes with the appointment, so it cannot be changed here.
        /// </summary>
        public bool CanSelectPatient => !IsAppointment;

        public SelectPatientViewModel SelectPatient { get; } = new SelectPatientViewModel();

        private DateTime _date;

        public DateTime Date {
            get => _date;
            set => Set(ref _date, value);
        }

        private bool _showInHome;

        public bool ShowInHome {
            get => _showInHome;
            set => Set(ref _showInHome, value);
        }

        private bool _showInAgenda;

        public bool ShowInAgenda {
            get => _showInAgenda;
            set => Set(ref _showInAgenda, value);
        }

        private string _noteTitle;

        public string NoteTitle {
            get => _noteTitle;
            set => Set(ref _noteTitle, value);
        }

        private string _message;

        public string Message {
            get => _message;
            set => Set(ref _message, value);
        }

        public List<PickerItem<MaterialColorEnum>> Colors { get; } = new List<PickerItem<MaterialColorEnum>> {
            new PickerItem<MaterialColorEnum>(MaterialColorEnum.White, "Blanc"),
            new PickerItem<MaterialColorEnum>(MaterialColorEnum.Blue500, "Bleu"),
            new PickerItem<MaterialColorEnum>(MaterialColorEnum.Green500, "Vert"),
            new PickerItem<MaterialColorEnum>(MaterialColorEnum.Orange500, "Orange"),
            new PickerItem<MaterialColorEnum>(MaterialColorEnum.Red500, "Rouge"),
            new PickerItem<MaterialColorEnum>(MaterialColorEnum.Grey500, "Gris"),
        };

        private PickerItem<MaterialColorEnum> _selectedColor;

        public PickerItem<MaterialColorEnum> SelectedColor {
            get => _selectedColor;
            set => Set(ref _selectedColor, value);
        }

        private IEnumerable<int> _icons;

        public IEnumerable<int> Icons {
            get => _icons;
            set => Set(ref _icons, value);
        }

        /// <summary>
        /// Null: the signed-in physician.
        /// </summary>
        public string PhysicianId { get; set; }

        /// <summary>
        /// A patient id of 0 or less leaves the patient picker as it was; the empty-name
        /// notification then refreshes every binding.
        /// </summary>
        public async Task Initialize(int patientId) {
            await SetPatient(patientId);
            RaisePropertyChanged(string.Empty);
        }

        public async Task InitializeNote(int noteId, bool isAppointment) {
            IsEdition = true;
            IsAppointment = isAppointment;
            if (isAppointment) {
                // In this mode the id is the appointment's, and the form shows the appointment's
                // start as the date and its description as the message.
                _appointment = await DbAccessor.Current.Connection.FindAsync<Appointment>(noteId);
                Date = _appointment.StartDateTime;
                Message = _appointment.Description;
                await SetPatient(_appointment.PatientId);
            } else {
                _note = await DbAccessor.Current.Connection.FindAsync<Note>(noteId);
                (Date, ShowInHome, ShowInAgenda, NoteTitle, Message, Icons, PhysicianId) =
                    (_note.Date, _note.ShowInHome, _note.ShowInAgenda, _note.Title, _note.Message, _note.Icons, _note.PhysicianId);
                // A stored colour missing from Colors falls back to the first item, white.
                SelectedColor = Colors.FirstOrDefault(x => x.Key == _note.Color) ?? Colors[0];
                // A note without a patient passes 0, which SetPatient skips.
                await SetPatient(_note.PatientId ?? 0);
            }

            RaisePropertyChanged(string.Empty);
        }

        /// <summary>
        /// Saves on the server, then in the local database; false, with the reason shown, when the
        /// message is empty or the server did not take it.
        /// </summary>
        public async Task<bool> Send() {
            // Whitespace alone, such as "  ", counts as empty. An appointment's Delete calls Save
            // directly, so its cleared description is not refused here.
            if (string.IsNullOrWhiteSpace(Message)) {
                MessageBox.SetMessage(MessageType.Warning, "Veuillez saisir la note.");
                return false;
            }

            return await Save();
        }

        public async Task<bool> Delete() {
            if (IsAppointment) {
                // Deleting an appointment's note empties its description and saves the
                // appointment; the appointment itself stays.
                Message = null;
                return await Save();
            }

            // _note.Id is the stored note's id once InitializeNote has run.
            if (await DeleteNote(_note.Id)) {
                return true;
            }

            MessageBox.SetMessage(MessageType.Error, "La note n'a pas pu être supprimée.");
            return false;
        }

        /// <summary>
        /// Deletes on the server, then in the local database.
        /// </summary>
        public static async Task<bool> DeleteNote(int id) {
            var webService = MobileUnity.Resolve<INoteWebService>();
            await webService.Delete(id);
            // The local row is removed only after the server accepts, so a failed call leaves both
            // copies in place; the result is the service's IsSuccess after this call.
            if (webService.IsSuccess) {
                await DbAccessor.Current.Connection.DeleteAsync<Note>(id);
            }

            return webService.IsSuccess;
        }

        /// <summary>
        /// An appointment's note is its description, saved with the appointment.
        /// </summary>
        private async Task<bool> Save() {
            // IsRunning covers only the server call and is reset before the result is checked, so
            // a failed save also ends the busy state.
            IsRunning = true;
            object saved;
            // Appointment mode writes only the description. Note mode copies every field into
            // _note: no selected patient gives a null PatientId, a null PhysicianId falls back to
            // the current office physician, and null Icons become an empty list.
            if (IsAppointment) {
                _appointment.Description = Message;
                saved = await MobileUnity.Resolve<IAgendaWebService>().SaveAppointment(_appointment);
            } else {
                (_note.PatientId, _note.PhysicianId, _note.Date, _note.ShowInHome, _note.ShowInAgenda, _note.Title, _note.Message, _note.Color, _note.Icons) =
                    (SelectPatient.Patient?.Id, PhysicianId ?? UserSettings.OfficePhysicians?.Current?.Id, Date, ShowInHome, ShowInAgenda, NoteTitle, Message,
                     SelectedColor.Key, Icons?.ToList() ?? new List<int>());
                saved = await MobileUnity.Resolve<INoteWebService>().Save(_note);
            }

            IsRunning = false;
            // A null answer from either web service means the server did not store the item, and
            // nothing is written locally.
            if (saved == null) {
                MessageBox.SetMessage(MessageType.Error, "La note n'a pas pu être envoyée.");
                return false;
            }

            // The server's returned copy, not the edited one, replaces or adds the local row, so
            // the local database follows the server.
            await DbAccessor.Current.Connection.InsertOrReplaceAsync(saved);
            return true;
        }

        private async Task SetPatient(int patientId) {
            if (patientId > 0) {
                SelectPatient.SetPatient(await DbAccessor.Current.Connection.FindAsync<Patient>(patientId));
            }
        }
    }
}
