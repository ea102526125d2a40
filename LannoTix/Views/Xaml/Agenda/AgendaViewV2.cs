/*
 * Rebuilds the whole agenda in code on every reload. The grid has an hours column and one column
 * per day, and each day has a date row, a header of counts and a surface with its appointments.
 * The view model keeps the position in time: Move shifts it by whole pages of days, and LoadDays
 * fetches the days to show. Reload runs when the page appears, on toolbar items and swipes, and
 * when a size change alters the number of days. A tap on a day surface opens the new-slot
 * dispatcher modally at the tapped time.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using LannoTix.Models;
using LannoTix.Models.Local;
using LannoTix.ViewModels.Agenda;
using LannoTix.Views.Layout;
using LannoTix.Views.PagesBase;
using LannoTix.Views.Utils;
using LannoTix.Views.Xaml.Agenda.Header;
using Xamarin.Forms;

namespace LannoTix.Views.Xaml.Agenda
{
    /// <summary>
    /// The physician's agenda: the days side by side (as many as the settings give for the orientation), each headed by
    /// its counts and notes, its appointments placed on the hours. A tap on a day picks that time for something new; a
    /// swipe or the toolbar shows other days. The corner shows the counts of all the days shown.
    /// </summary>
    public class AgendaViewV2 : ContentPageBase
    {
        private readonly AgendaViewModel _viewModel = new AgendaViewModel();
        /// <summary>
        /// The day count the current grid was built with. It is zero until the first Reload, so
        /// resizes before then start no reload.
        /// </summary>
        private int _dayCount;

        public AgendaViewV2()
        {
            Title = "Agenda";
            BindingContext = _viewModel;
            ToolbarItems.Add(new ToolbarItem("Précédent", null, () => Move(-1)));
            // Move multiplies the step by DayCount, so previous and next shift by a whole page.
            // Zero shifts by nothing here, and its meaning is left to the view model.
            ToolbarItems.Add(new ToolbarItem("Aujourd'hui", null, () => Move(0)));
            ToolbarItems.Add(new ToolbarItem("Suivant", null, () => Move(1)));
        }

        private static UserSettings Settings => UserSettings.Current;

        /// <summary>
        /// Before the first layout the size is unknown: phones start in portrait, the other idioms in landscape.
        /// </summary>
        private int DayCount => (Width > 0 ? Width > Height : Device.Idiom != TargetIdiom.Phone) ? Settings.AgendaDayCountLandscape : Settings.AgendaDayCountPortrait;

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            await Reload();
        }

        protected override async void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            // Only a change in the number of days rebuilds the grid. With 7 days in landscape and
            // 3 in portrait, turning the device reloads, while a resize that keeps the orientation
            // does not.
            if (_dayCount != 0 && _dayCount != DayCount)
            {
                await Reload();
            }
        }

        private async void Move(int direction)
        {
            // With 3 days shown, Move(1) asks the view model to shift by 3 days.
            _viewModel.Move(direction * DayCount);
            await Reload();
        }

        private async Task Reload()
        {
            // Set before the load, so a size change during the load compares against the count
            // being built.
            _dayCount = DayCount;
            var days = await _viewModel.LoadDays(_dayCount);
            var resources = Application.Current.Resources;
            var dateFormat = (IValueConverter)resources["DateFormatUpperConverter"];
            // Row 0 holds the dates, row 1 (80 high) the count headers, and row 2 the hours and
            // day surfaces. Column 0, 40 wide, holds the hour labels and the corner summary.
            var grid = new Grid { ColumnSpacing = 2, RowSpacing = 0, RowDefinitions = { new RowDefinition { Height = GridLength.Auto }, new RowDefinition { Height = 80 }, new RowDefinition { Height = GridLength.Auto } } };
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = 40 });
            var hours = new AbsoluteLayout();
            for (var hour = Settings.AgendaStartHour; hour < Settings.AgendaEndHour; hour++)
            {
                // Each label sits at its offset from the start hour. With start 8 and line height
                // 60, the 10:00 label is at y 120, on the same line DaySurface draws.
                hours.Children.Add(new Label { Text = hour + ":00", FontSize = 12 }, new Point(0, (hour - Settings.AgendaStartHour) * Settings.AgendaLineHeight));
            }
            grid.Children.Add(hours, 0, 2);
            // One header per day, kept in a list so their counts can be summed for the corner once
            // each SetInfo has run.
            var headers = days.Select(day => new AgendaHeaderView()).ToList();
            for (var i = 0; i < days.Count; i++)
            {
                grid.ColumnDefinitions.Add(new ColumnDefinition());
                headers[i].SetInfo(days[i]);
                // The date text goes through the app's DateFormatUpperConverter, with the format
                // passed as the parameter.
                grid.Children.Add(new Label { Text = (string)dateFormat.Convert(days[i].Date, typeof(string), "ddd d MMM", null), HorizontalTextAlignment = TextAlignment.Center }, i + 1, 0);
                grid.Children.Add(headers[i], i + 1, 1);
                grid.Children.Add(DaySurface(days[i]), i + 1, 2);
            }
            var summary = new AgendaStatsSummaryHeaderView();
            // The totals are read from the headers after SetInfo, so they cover exactly the days
            // shown.
            summary.SetInfo(headers.Sum(x => x.AvailableCount), headers.Sum(x => x.ToBeConfirmedCount), headers.Sum(x => x.ConfirmedCount), headers.Sum(x => x.CancelledCount));
            grid.Children.Add(summary, 0, 1);
            // The grid is replaced each time, so nothing from the previous days stays on the page.
            Content = new ScrollView { Content = grid };
        }

        /// <summary>
        /// One line per hour, the appointments the settings do not hide at their time, in the appointment cell.
        /// </summary>
        private View DaySurface(AgendaDayModel day)
        {
            var lineHeight = Settings.AgendaLineHeight;
            var canvas = new AbsoluteLayout { HeightRequest = (Settings.AgendaEndHour - Settings.AgendaStartHour) * lineHeight };
            for (var hour = 0; hour < Settings.AgendaEndHour - Settings.AgendaStartHour; hour++)
            {
                canvas.Children.Add(new BoxView { BackgroundColor = (Color)Application.Current.Resources["LightGray"] }, new Rectangle(0, hour * lineHeight, 1, 1), AbsoluteLayoutFlags.WidthProportional);
            }
            var template = (DataTemplate)Application.Current.Resources["AppointmentCellTemplate"];
            foreach (var appointment in day.Appointments.Where(x => !(Settings.HideCancelledAppointments && x.Status == AppointmentStatus.Cancelled)
                                                                    && !(Settings.HideAvailableAppointments && x.Status == AppointmentStatus.Free)))
            {
                var view = ((ViewCell)template.CreateContent()).View;
                view.BindingContext = appointment;
                // The top comes from the time of day. An appointment at 9:30 with start 8 and line
                // height 60 sits at 1.5 × 60 = 90.
                var top = (appointment.StartDateTime.TimeOfDay.TotalHours - Settings.AgendaStartHour) * lineHeight;
                // The height is the duration in minutes, with one step as its floor. With
                // AgendaStep 4 the floor is 15 minutes, so a 5-minute appointment is drawn 15
                // minutes tall: 15 × 60 / 60 = 15 at line height 60.
                canvas.Children.Add(view, new Rectangle(0, top, 1, Math.Max(appointment.Duration, 60 / Settings.AgendaStep) * lineHeight / 60.0), AbsoluteLayoutFlags.WidthProportional);
            }
            var surface = new SwipeDateLayout { Content = canvas };
            var tap = new LocatedTappedGestureRecognizer();
            // A tap and a long tap both open a new slot at the point's height within this day.
            tap.Tapped += (sender, point) => NewSlot(day, point.Y);
            tap.LongTapped += (sender, point) => NewSlot(day, point.Y);
            surface.GestureRecognizers.Add(tap);
            // A left swipe shows the next page of days, and a right swipe the previous one.
            surface.GestureRecognizers.Add(new SwipeGestureRecognizer { Direction = SwipeDirection.Left, Command = new Command(() => Move(1)) });
            surface.GestureRecognizers.Add(new SwipeGestureRecognizer { Direction = SwipeDirection.Right, Command = new Command(() => Move(-1)) });
            return surface;
        }

        /// <summary>
        /// The point's height gives the time, rounded down to the hour's division.
        /// </summary>
        private async void NewSlot(AgendaDayModel day, double y)
        {
            // The step is the number of minutes per division, by integer division: AgendaStep 4
            // gives 15.
            var step = 60 / Settings.AgendaStep;
            // With line height 60, a tap at y 100 gives minute 100, which the integer divisions
            // round down to 90 with step 15. These minutes count from the start hour.
            var minutes = (int)(y * 60 / Settings.AgendaLineHeight) / step * step;
            // The slot time is the day's date plus the start hour plus those minutes: 8:00 + 90
            // minutes gives 9:30.
            await Navigation.PushModalAsync(new NavigationPage(new NewSlotDispatcher(day.Date.AddHours(Settings.AgendaStartHour).AddMinutes(minutes), day.UserId)));
        }
    }
}
