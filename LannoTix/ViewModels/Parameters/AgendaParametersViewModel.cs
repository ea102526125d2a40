/*
 * Copies the agenda settings into editable properties when the object is built. Verify writes them
 * back, clamping the hours and checking the other values against the offered lists, then saves.
 * Nothing is saved until Verify runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LannoTix.Models.Local;
using Mobile.Core.Models;

namespace LannoTix.ViewModels.Parameters {
    /// <summary>
    /// The agenda settings, edited here and saved by Verify when the page is left.
    /// </summary>
    public class AgendaParametersViewModel : ViewModelBase {
        public AgendaParametersViewModel() {
            UserSettings settings = UserSettings;
            HideCancelledAppointments = settings.HideCancelledAppointments;
            HideAvailableAppointments = settings.HideAvailableAppointments;
            HidePhysicianNotifications = settings.HidePhysicianNotifications;
            AgendaStartHour = settings.AgendaStartHour;
            AgendaEndHour = settings.AgendaEndHour;
            // A stored day count outside 1 to 7 matches no item and leaves the picker null; Verify
            // then keeps the stored count.
            AgendaDayCountPortrait = AgendaDaySelection.FirstOrDefault(x => x.Key == settings.AgendaDayCountPortrait);
            AgendaDayCountLandscape = AgendaDaySelection.FirstOrDefault(x => x.Key == settings.AgendaDayCountLandscape);
            AgendaLineHeight = settings.AgendaLineHeight;
            AgendaStep = settings.AgendaStep;
        }

        public bool HideCancelledAppointments { get; set; }

        public bool HideAvailableAppointments { get; set; }

        public bool HidePhysicianNotifications { get; set; }

        public int AgendaStartHour { get; set; }

        public int AgendaEndHour { get; set; }

        /// <summary>
        /// Items with keys 1 to 7, labelled "1 jour", then "2 jours" up to "7 jours".
        /// </summary>
        public List<PickerItem<int>> AgendaDaySelection { get; } = Enumerable.Range(1, 7).Select(x => new PickerItem<int>(x, x == 1 ? "1 jour" : x + " jours")).ToList();

        public PickerItem<int> AgendaDayCountPortrait { get; set; }

        public PickerItem<int> AgendaDayCountLandscape { get; set; }

        public List<int> LineHeights { get; } = new List<int> { 40, 60, 80, 100, 120 };

        public int AgendaLineHeight { get; set; }

        /// <summary>
        /// Slots an hour is divided into.
        /// </summary>
        public List<int> AgendaSteps { get; } = new List<int> { 1, 2, 3, 4, 6 };

        public int AgendaStep { get; set; }

        /// <summary>
        /// Keeps the values within what the agenda can draw (hours of one day, the end after the start, a day count and a
        /// line height and step from the lists), then saves them.
        /// </summary>
        public void Verify() {
            UserSettings settings = UserSettings;
            settings.HideCancelledAppointments = HideCancelledAppointments;
            settings.HideAvailableAppointments = HideAvailableAppointments;
            settings.HidePhysicianNotifications = HidePhysicianNotifications;
            // The start is held to 0..23 and the end to start+1..24. For example, a start of 25
            // becomes 23, and an end of 10 with that start becomes max(24, 10) = 24.
            settings.AgendaStartHour = Math.Max(0, Math.Min(23, AgendaStartHour));
            settings.AgendaEndHour = Math.Max(settings.AgendaStartHour + 1, Math.Min(24, AgendaEndHour));
            // A null picker keeps the stored day count.
            settings.AgendaDayCountPortrait = AgendaDayCountPortrait?.Key ?? settings.AgendaDayCountPortrait;
            settings.AgendaDayCountLandscape = AgendaDayCountLandscape?.Key ?? settings.AgendaDayCountLandscape;
            // A height or step not in its list, for example a height of 50, keeps the stored
            // value.
            settings.AgendaLineHeight = LineHeights.Contains(AgendaLineHeight) ? AgendaLineHeight : settings.AgendaLineHeight;
            settings.AgendaStep = AgendaSteps.Contains(AgendaStep) ? AgendaStep : settings.AgendaStep;
            settings.Save();
        }
    }
}
