/*
 * Shows the summary header for one agenda day. SetInfo takes a day model and counts its
 * non-private appointments in four status groups. It writes those counts to the bound properties
 * and to the labels, then rebuilds the notes area with one summary view per note. The model is
 * kept so the new-note button can open the note editor for that day's date and user. A tap before
 * SetInfo has run does nothing.
 */
using System;
using System.Linq;
using LannoTix.Models.Local;
using Mobile.Forms.Core.Views.Utils;
using LannoTix.Views.Xaml.Notes;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LannoTix.Views.Xaml.Agenda.Header
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AgendaHeaderView : Grid
    {
        /// <summary>
        /// Stays null until SetInfo runs, and NewNote_OnClicked relies on that to ignore early
        /// taps.
        /// </summary>
        AgendaDayModel _model = null;
        public AgendaHeaderView()
        {
            InitializeComponent();
        }

        int _AvailableCount = 0;
        /// <summary>
        /// Each count setter returns early when the value is unchanged, so bindings are told only
        /// of real changes.
        /// </summary>
        public int AvailableCount { get { return _AvailableCount; } private set { if (_AvailableCount == value) return; _AvailableCount = value; OnPropertyChanged(nameof(AvailableCount)); } }

        int _ToBeConfirmedCount = 0;
        public int ToBeConfirmedCount { get { return _ToBeConfirmedCount; } private set { if (_ToBeConfirmedCount == value) return; _ToBeConfirmedCount = value; OnPropertyChanged(nameof(ToBeConfirmedCount)); } }

        int _ConfirmedCount = 0;
        public int ConfirmedCount { get { return _ConfirmedCount; } private set { if (_ConfirmedCount == value) return; _ConfirmedCount = value; OnPropertyChanged(nameof(ConfirmedCount)); } }

        int _CancelledCount = 0;
        public int CancelledCount { get { return _CancelledCount; } private set { if (_CancelledCount == value) return; _CancelledCount = value; OnPropertyChanged(nameof(CancelledCount)); } }

        public void SetInfo(AgendaDayModel model)
        {
            this._model = model;
            
            // Private appointments are left out of every group. A status missing from all four
            // lists is counted nowhere, so the four totals can add up to fewer than the day's
            // appointments.
            AvailableCount = model.Appointments.Count(x => x.Status == Models.AppointmentStatus.Free && !x.IsPrivate);
            // Appointments waiting to be cancelled are counted together with those still to be
            // confirmed.
            ToBeConfirmedCount = model.Appointments.Count(x => (x.Status == Models.AppointmentStatus.ToBeConfirmed || x.Status == Models.AppointmentStatus.ToBeCancelled) && !x.IsPrivate);
            ConfirmedCount = model.Appointments.Count(x => (x.Status == Models.AppointmentStatus.Confirmed ||
                                                                    x.Status == Models.AppointmentStatus.Present ||
                                                                    x.Status == Models.AppointmentStatus.InWaitingRoow) && !x.IsPrivate);
            CancelledCount = model.Appointments.Count(x => (x.Status == Models.AppointmentStatus.Cancelled || x.Status == Models.AppointmentStatus.Absent) && !x.IsPrivate);

            SlotsAvailable.Text = AvailableCount.ToString();
            SlotsToConfirm.Text = ToBeConfirmedCount.ToString();
            ConfirmedSlots.Text = ConfirmedCount.ToString();
            CancelledSlots.Text = CancelledCount.ToString();
            // Clearing first stops notes from piling up when SetInfo runs again for another day.
            Notes.Children.Clear();

            var noteCount = model.Notes.Count();
            if (noteCount > 0)
            {
                // Each note gets two lines when the day has one or two notes, and one line when
                // it has three or more.
                var maxLines = noteCount <= 2 ? 2 : 1;
                foreach(var note in model.Notes)
                {
                    var noteView = new NoteHeaderSummaryView();
                    noteView.SetNote(note, maxLines);
                    Notes.Children.Add(noteView);
                }
            }
        }

        async void NewNote_OnClicked(object sender, EventArgs e)
        {
            if (this._model == null)
                 return;


            // The tap animation is awaited so it finishes before the editor page is pushed.
            await AnimationHelper.TapButtonAnimation(sender);
            
            // The editor gets the date and user of the model most recently passed to SetInfo.
            await Navigation.PushAsync(new CreateOrUpdateNoteView(this._model.Date, this._model.UserId));
        }
    }
}
