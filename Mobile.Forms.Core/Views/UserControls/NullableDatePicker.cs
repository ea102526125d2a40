/*
 * Shows a date picker whose value can be empty. A null or default date shows a placeholder entry;
 * a real date shows the picker and a clear button. The bindable NullableDate holds the value, and
 * focusing the entry, picking a date and clearing all write to it. Its change callback redraws the
 * view through UpdateDate, and DateChanged reports user-driven changes to listeners.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Mobile.Forms.Core.Views.UserControls
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class NullableDatePicker : ContentView
	{
		private bool _maxDateToday;

		public static readonly BindableProperty NullableDateProperty =
			BindableProperty.Create(nameof(NullableDate), typeof(DateTime?), typeof(NullableDatePicker), null, BindingMode.TwoWay, propertyChanged: NullableDatePropertyChanged);

		private static void NullableDatePropertyChanged(BindableObject bindable, object oldValue, object newValue)
		{
            var convertedDate = newValue as DateTime?;
            ((NullableDatePicker)bindable).UpdateDate(convertedDate);
		}

		public DateTime? NullableDate
		{
			get => (DateTime?)GetValue(NullableDateProperty);
			set => SetValue(NullableDateProperty, value);
		}

        void UpdateDate(DateTime? date)
        {
            // default(DateTime) counts as empty too, so a bound DateTime.MinValue shows the
            // placeholder just as null does.
            if (date == null || date == default(DateTime))
            {
                Entry.IsVisible = true;
                DatePickerItem.IsVisible = false;
                CloseButton.IsVisible = false;
            }
            else
            {
                Entry.IsVisible = false;
                DatePickerItem.IsVisible = true;
                DatePickerItem.Date = date.Value;
                CloseButton.IsVisible = true;
            }
        }

        public NullableDatePicker()
		{
			InitializeComponent();

            // Only WPF gets an explicit entry height of 40; other platforms are left unchanged.
            if (Device.RuntimePlatform == Device.WPF)
            {
                Entry.HeightRequest = 40;
            }
		}
		public bool IsMaxDateToday
		{
			get => _maxDateToday;
			// Only a true value touches the picker, and the limit is fixed at the moment of
			// assignment, not refreshed later.
			set
			{
				_maxDateToday = value;
				if (value)
				{
					DatePickerItem.MaximumDate = DateTime.Now;
				}
			}
		}

        private Color _textColor;
        public Color TextColor
        {
            get => _textColor;
            set
            {
                _textColor = value;
                DatePickerItem.TextColor = value;
                CloseButton.TextColor = value;
            }
        }

        private void Entry_OnFocused(object sender, FocusEventArgs e)
		{
			OpenDatePicker();
		}

		public void OpenDatePicker()
		{
			Entry.IsVisible = false;
		    DatePickerItem.IsVisible = true;
            // Focus and the default date are queued on the main thread after the visibility swap.
            // An empty value becomes the current time, which through NullableDate's callback also
            // shows the clear button, and listeners are told with this control as sender.
            Device.BeginInvokeOnMainThread(() =>
		    {
		        DatePickerItem.Focus();
		        if (NullableDate == null || NullableDate == default(DateTime))
		        {
		            NullableDate = DateTime.Now;
		            DateChanged?.Invoke(this, NullableDate);
                }
            });
           
		}
		public event EventHandler<DateTime?> DateChanged;
		private void DatePicker_OnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			// Copying the picker's Date back keeps NullableDate in step; the UpdateDate that
			// follows writes the same date to the picker again.
			if (e.PropertyName == "Date")
			{
				NullableDate = DatePickerItem.Date;
			}
		}

        void DatePickerItem_OnDateSelected(object sender, DateChangedEventArgs e)
		{
			DateChanged?.Invoke(sender, e.NewDate);
        }

        private void CloseButton_OnClicked(object sender, EventArgs e)
        {
            // Clearing goes through NullableDate, so UpdateDate restores the placeholder before
            // listeners receive null.
            NullableDate = null;
            DateChanged?.Invoke(sender, null);
        }
    }
}
