using System;
using System.Collections.Generic;
using LannoTix.Models.Db;
using LannoTix.Services;

namespace LannoTix.ViewModels.Appointments {
    /// <summary>
    /// A list row wrapping one item, with its selection, the number to text and its sent state.
    /// </summary>
    public class SelectionViewModel<T> : ViewModelBase {
        private bool _isSelected;
        private bool _isSent;
        private DateTime? _sentDate;
        private string _reminderPhone;

        public SelectionViewModel(T info) {
            Info = info;
        }

        public T Info { get; }

        public bool IsSelected {
            get => _isSelected;
            set => Set(ref _isSelected, value);
        }

        public bool IsSent {
            get => _isSent;
            set => Set(ref _isSent, value);
        }

        public DateTime? SentDate {
            get => _sentDate;
            set => Set(ref _sentDate, value);
        }

        public string ReminderPhone {
            get => _reminderPhone;
            private set {
                Set(ref _reminderPhone, value);
                RaisePropertyChanged(nameof(HasPhone));
            }
        }

        public bool HasPhone => !string.IsNullOrEmpty(ReminderPhone);

        /// <summary>
        /// A row with a number to text starts selected.
        /// </summary>
        public void SetPhoneNumber(IEnumerable<PhoneNumber> phoneNumbers) {
            ReminderPhone = SmsService.MobilePhone(phoneNumbers);
            IsSelected = HasPhone;
        }
    }
}
