/*
 * Builds the agenda's days from the local database. Move shifts FirstDay. LoadDays then reads the
 * current physician's appointments and the agenda notes over count days from FirstDay, and splits
 * them into one model per day.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LannoTix.DataAccessLayer;
using LannoTix.Models.Db;
using LannoTix.Models.Local;

namespace LannoTix.ViewModels.Agenda {
    /// <summary>
    /// The days the agenda shows, from the local database: the signed-in physician's appointments and the notes shown in
    /// the agenda.
    /// </summary>
    public class AgendaViewModel : ViewModelBase {
        public DateTime FirstDay { get; private set; } = DateTime.Today;

        public string UserId => UserSettings.OfficePhysicians?.Current?.Id;

        /// <summary>
        /// Zero goes back to today.
        /// </summary>
        public void Move(int days) {
            // FirstDay stays at midnight, as it starts from DateTime.Today and only whole days are
            // added; LoadDays relies on this to match StartDateTime.Date to each day.
            FirstDay = days == 0 ? DateTime.Today : FirstDay.AddDays(days);
        }

        public async Task<List<AgendaDayModel>> LoadDays(int count) {
            // The window is half-open: seven days from a Monday start at its midnight and stop
            // before the next Monday's midnight.
            DateTime first = FirstDay, end = FirstDay.AddDays(count);
            string userId = UserId;
            List<Appointment> appointments = await DbAccessor.Current.Table<Appointment>()
                .Where(x => x.PhysicianId == userId && x.StartDateTime >= first && x.StartDateTime < end).OrderBy(x => x.StartDateTime).ToListAsync();
            List<Note> notes = await DbAccessor.Current.Table<Note>().Where(x => x.ShowInAgenda && x.Date >= first && x.Date < end).ToListAsync();
            // A day with nothing still gets a model, and each day keeps its appointments in the
            // start order the query gave.
            return Enumerable.Range(0, count).Select(i => first.AddDays(i)).Select(day => new AgendaDayModel {
                Date = day,
                UserId = userId,
                Appointments = appointments.Where(x => x.StartDateTime.Date == day).ToList(),
                Notes = notes.Where(x => x.Date.Date == day).ToList()
            }).ToList();
        }
    }
}
