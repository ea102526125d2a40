using System;
using System.Collections.Generic;
using LannoTix.Models.Db;
using Mobile.Core.Views.Materials;

namespace LannoTix.ViewModels.Notes {
    /// <summary>
    /// One note card of NoteItemView; only IsExpanded changes while it is shown.
    /// </summary>
    public class NoteItemViewModel : ViewModelBase {
        private bool _isExpanded;

        public NoteItemViewModel(Note note) {
            Note = note;
        }

        /// <summary>
        /// An appointment's note: its description, under its subject and start.
        /// </summary>
        public NoteItemViewModel(Appointment appointment)
            : this(new Note { Id = appointment.Id, Title = appointment.Subject, Date = appointment.StartDateTime, Message = appointment.Description }) {
            IsAppointment = true;
        }

        public Note Note { get; }

        public int Id => Note.Id;

        public string Title => Note.Title;

        public DateTime Date => Note.Date;

        public MaterialColorEnum Color => Note.Color;

        public string Message => Note.Message;

        public bool IsVisibleInAgenda => Note.ShowInAgenda;

        public bool IsVisibleHome => Note.ShowInHome;

        public List<int> Icons => Note.Icons;

        public bool IsAppointment { get; }

        public bool IsExpanded {
            get => _isExpanded;
            set => Set(ref _isExpanded, value);
        }
    }
}
