using System;
using LannoTix.Views.Utils;
using Xamarin.Forms;

namespace LannoTix.Views.UserControls
{
    /// <summary>
    /// A date picker in a light frame, its placeholder shown as a caption before it; Date is two-way
    /// like DatePicker.Date.
    /// </summary>
    public class FrameDatePicker : Frame
    {
        /// <summary>
        /// Today by default: DatePicker refuses dates before 1900, such as default(DateTime).
        /// </summary>
        public static readonly BindableProperty DateProperty = BindableProperty.Create(nameof(Date), typeof(DateTime), typeof(FrameDatePicker), null,
            BindingMode.TwoWay, defaultValueCreator: b => DateTime.Today);

        private readonly Label _placeholder = new Label { VerticalOptions = LayoutOptions.Center, TextColor = Theme.SecondaryText };

        public FrameDatePicker()
        {
            var picker = new DatePicker { HorizontalOptions = LayoutOptions.FillAndExpand };
            this.Framed(new StackLayout { Orientation = StackOrientation.Horizontal, Children = { _placeholder, picker } });
            picker.SetBinding(DatePicker.DateProperty, new Binding(nameof(Date), source: this));
            // The picker drops the time: only a new day goes back, so a date's time stays shown elsewhere.
            picker.DateSelected += (s, e) => Date = e.NewDate != Date.Date ? e.NewDate : Date;
        }

        public DateTime Date
        {
            get => (DateTime)GetValue(DateProperty);
            set => SetValue(DateProperty, value);
        }

        public string Placeholder
        {
            get => _placeholder.Text;
            set => _placeholder.Text = value;
        }
    }
}
