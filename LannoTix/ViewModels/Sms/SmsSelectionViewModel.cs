/*
 * Holds the state that SMS selection screens share: the rows, the calendar Date, feedback text,
 * physician choices and a refresh command, each set through Set. Subclasses fill Items and call
 * ConsolidateSentDate to mark rows that were already messaged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using LannoTix.Models.Db;
using LannoTix.ViewModels.Appointments;
using Mobile.Core.Helpers;
using Mobile.Core.Interfaces;
using Mobile.Core.Models;

namespace LannoTix.ViewModels.Sms {
    /// <summary>
    /// Base of the SMS screens that list rows to select for one calendar day.
    /// </summary>
    public class SmsSelectionViewModel<T> : ViewModelBase {
        private List<SelectionViewModel<T>> _items;
        /// <summary>
        /// Starts at today's date from the resolved date-time service, so a screen lists today
        /// until another day is picked.
        /// </summary>
        private DateTime _date = MobileUnity.Resolve<IDateTimeService>().Now.Date;
        private string _feedBack;
        private List<PickerItem<string>> _physicians;
        private ICommand _refreshCommand;

        public List<SelectionViewModel<T>> Items {
            get => _items;
            set => Set(ref _items, value);
        }

        public DateTime Date {
            get => _date;
            set => Set(ref _date, value);
        }

        public string FeedBack {
            get => _feedBack;
            set => Set(ref _feedBack, value);
        }

        public List<PickerItem<string>> Physicians {
            get => _physicians;
            set => Set(ref _physicians, value);
        }

        public ICommand RefreshCommand {
            get => _refreshCommand;
            set => Set(ref _refreshCommand, value);
        }

        /// <summary>
        /// Marks each item that has a matching log as sent, dated by its latest log.
        /// </summary>
        protected void ConsolidateSentDate(IEnumerable<SelectionViewModel<T>> items, Func<SmsLogItem, SelectionViewModel<T>, bool> match, IEnumerable<SmsLogItem> logs) {
            foreach (SelectionViewModel<T> item in items) {
                // The logs are filtered again for every item with the caller's match. An item with
                // no matching log keeps its current IsSent and SentDate untouched.
                SmsLogItem last = logs.Where(x => match(x, item)).OrderByDescending(x => x.Date).FirstOrDefault();
                if (last != null) {
                    item.IsSent = true;
                    item.SentDate = last.Date;
                }
            }
        }
    }
}
