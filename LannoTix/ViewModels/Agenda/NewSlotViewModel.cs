/*
 * Holds the new-appointment form and sends it to the server. The constructor fixes the physician
 * and the kind of slot. Save checks the patient and posts one appointment, and AssignWeek asks the
 * server to fill the week from the template. Both store the server's answer in the local database
 * and end through Done.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using LannoTix.DataAccessLayer;
using LannoTix.Interfaces.WebServices;
using LannoTix.Models;
using LannoTix.Models.Db;
using LannoTix.ViewModels.Patients;
using Mobile.Core.Helpers;
using Mobile.Core.Models.Api;

namespace LannoTix.ViewModels.Agenda {
    /// <summary>
    /// The new-appointment form: a patient's, a personal one (no patient), or a free slot; and the week template applied
    /// to the week of its date. What the server stores is kept in the local database.
    /// </summary>
    public class NewSlotViewModel : ViewModelBase {
        private readonly string _physicianId;
        private readonly bool _isPrivate;
        private readonly AppointmentStatus _status;

        /// <summary>
        /// The start is split in two: 14:30 on a day gives Date at that day's midnight and Time
        /// 14:30, and Save adds them back together.
        /// </summary>
        public NewSlotViewModel(DateTime start, string physicianId, bool isPrivate, AppointmentStatus status = AppointmentStatus.Confirmed) {
            Date = start.Date;
            Time = start.TimeOfDay;
            _physicianId = physicianId;
            _isPrivate = isPrivate;
            _status = status;
        }

        public SelectPatientViewModel SelectPatient { get; } = new SelectPatientViewModel();

        /// <summary>
        /// Only an appointment that is neither private nor free needs a patient; a free slot has no
        /// motive either.
        /// </summary>
        public bool HasPatient => !_isPrivate && _status != AppointmentStatus.Free;

        public bool HasMotive => _status != AppointmentStatus.Free;

        public DateTime Date { get; set; }

        public TimeSpan Time { get; set; }

        public List<int> Durations { get; } = new List<int> { 15, 20, 30, 45, 60, 90, 120 };

        /// <summary>
        /// Minutes.
        /// </summary>
        public int Duration { get; set; } = 30;

        public string Motive { get; set; }

        public async Task<bool> Save() {
            Patient patient = SelectPatient.Patient;
            // This check comes before IsRunning is set, so the early return leaves the busy state
            // untouched.
            if (HasPatient && patient == null) {
                MessageBox.SetMessage(MessageType.Error, "Choisissez un patient.");
                return false;
            }

            IAgendaWebService service = MobileUnity.Resolve<IAgendaWebService>();
            IsRunning = true;
            // With no patient, PatientId is 0 and the motive becomes the subject.
            Appointment saved = await service.SaveAppointment(new Appointment {
                PatientId = patient?.Id ?? 0, PhysicianId = _physicianId, StartDateTime = Date.Date + Time, Duration = Duration, Status = _status,
                IsPrivate = _isPrivate, Subject = patient?.FullName ?? Motive, Description = Motive
            });
            if (service.IsSuccess) {
                // The server's returned appointment is stored, not the one sent, and it replaces
                // any local row with the same key.
                await DbAccessor.Current.Connection.InsertOrReplaceAsync(saved);
            }

            return Done(service.IsSuccess);
        }

        /// <summary>
        /// The template is the physician's, kept on the server; times already taken that week are skipped.
        /// </summary>
        public async Task<bool> AssignWeek() {
            IAgendaWebService service = MobileUnity.Resolve<IAgendaWebService>();
            IsRunning = true;
            List<Appointment> slots = await service.AssignWeek(Date, _physicianId);
            if (service.IsSuccess) {
                // OR REPLACE overwrites slots already in the local table instead of failing on
                // them.
                await DbAccessor.Current.Connection.InsertAllAsync(slots, "OR REPLACE");
            }

            return Done(service.IsSuccess);
        }

        /// <summary>
        /// Ends both Save and AssignWeek: it clears the busy state, shows the failure message when
        /// needed, then passes the result on.
        /// </summary>
        private bool Done(bool isSuccess) {
            IsRunning = false;
            if (!isSuccess) {
                MessageBox.SetMessage(MessageType.Error, "L'enregistrement a échoué, vérifiez votre connexion.");
            }

            return isSuccess;
        }
    }
}
