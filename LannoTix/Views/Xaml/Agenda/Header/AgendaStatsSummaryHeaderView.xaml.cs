/*
 * Shows four agenda slot counts (available, to be confirmed, confirmed, cancelled) in a header
 * grid. SetInfo is the only way to change them: it stores each count in a property that raises a
 * change notification only when the value differs, then writes each count into a named label as
 * text.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LannoTix.Views.Xaml.Agenda.Header
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AgendaStatsSummaryHeaderView : Grid
    {
        /// <summary>
        /// InitializeComponent loads the XAML layout and assigns the named labels that SetInfo
        /// writes to.
        /// </summary>
        public AgendaStatsSummaryHeaderView()
        {
            InitializeComponent();
        }

        private int _availableCount;
        public int AvailableCount
        {
            get
            {
                return _availableCount;
            }
            // The setter is private, so only code in this class, in practice SetInfo, changes the
            // count.
            private set
            {
                // Equal values raise no notification; calling SetInfo(5, 0, 0, 0) twice notifies
                // AvailableCount only the first time.
                if (_availableCount == value)
                    return;

                _availableCount = value;
                OnPropertyChanged(nameof(AvailableCount));
            }
        }

        private int _toBeConfirmedCount;
        public int ToBeConfirmedCount
        {
            get
            {
                return _toBeConfirmedCount;
            }
            private set
            {
                if (_toBeConfirmedCount == value)
                    return;

                _toBeConfirmedCount = value;
                OnPropertyChanged(nameof(ToBeConfirmedCount));
            }
        }

        private int _confirmedCount;
        public int ConfirmedCount
        {
            get
            {
                return _confirmedCount;
            }
            private set
            {
                if (_confirmedCount == value)
                    return;

                _confirmedCount = value;
                OnPropertyChanged(nameof(ConfirmedCount));
            }
        }

        private int _cancelledCount;
        public int CancelledCount
        {
            get
            {
                return _cancelledCount;
            }
            private set
            {
                if (_cancelledCount == value)
                    return;

                _cancelledCount = value;
                OnPropertyChanged(nameof(CancelledCount));
            }
        }

        /// <summary>
        /// Counts are stored as given, with no range check, so a negative value is shown unchanged.
        /// </summary>
        public void SetInfo(int availableStats, int tobeConfirmed, int confirmed, int cancelled)
        {
            AvailableCount = availableStats;
            ToBeConfirmedCount = tobeConfirmed;
            ConfirmedCount = confirmed;
            CancelledCount = cancelled;

            // Labels are written on every call, even when no property changed.
            SlotsAvailable.Text = AvailableCount.ToString();
            SlotsToConfirm.Text = ToBeConfirmedCount.ToString();
            ConfirmedSlots.Text = ConfirmedCount.ToString();
            CancelledSlots.Text = CancelledCount.ToString();
        }
    }
}
