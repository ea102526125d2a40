using System;

namespace LannoTix.ViewModels.Agenda {
    public class NewSlotDispatcherViewModel : ViewModelBase {
        private DateTime _dateTime;

        /// <summary>
        /// The time picked in the agenda; the page title shows it.
        /// </summary>
        public DateTime DateTime {
            get => _dateTime;
            set => Set(ref _dateTime, value);
        }
    }
}
