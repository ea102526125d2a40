/*
 * Base page for the patient-row SMS screens. Each subclass passes a title, a view model,
 * initialize and sendAll delegates, and optional criteria views. The constructor stacks the
 * criteria above a pull-to-refresh list, a message editor, a send button and a feedback label, all
 * bound by property name to the view model. Initialize runs on each appearance. A criteria change
 * calls Reload, which starts RefreshCommand unless a refresh is already running. CreateRow builds
 * one cell per item with a checkbox, name, phone and last-sent date.
 */
using System;
using System.Threading.Tasks;
using LannoTix.Models.Api;
using LannoTix.ViewModels.Sms;
using LannoTix.Views.UserControls;
using Xamarin.Forms;
using CheckBox = LannoTix.Views.UserControls.CheckBox;

namespace LannoTix.Views.Xaml.SMS
{
    /// <summary>
    /// Base of the SMS pages with one row per patient: the criteria, the rows to tick (with when
    /// each patient was last sent this kind of SMS), the text, the send and its progress.
    /// </summary>
    public abstract class SmsSelectionPage : ContentPage
    {
        /// <summary>
        /// Kept so the send handler and Reload can read Items and IsRefreshing directly, outside
        /// the bindings.
        /// </summary>
        private readonly SmsSelectionViewModel<PatientAppointmentSummary> _viewModel;
        /// <summary>
        /// Called from OnAppearing, so it runs every time the page appears, not only the first
        /// time.
        /// </summary>
        private readonly Func<Task> _initialize;

        protected SmsSelectionPage(string title, SmsSelectionViewModel<PatientAppointmentSummary> viewModel, Func<Task> initialize, Func<Task> sendAll, params View[] criteria)
        {
            Title = title;
            _viewModel = viewModel;
            _initialize = initialize;
            // HasUnevenRows lets each row size to its content, since the sent line of a row is
            // hidden when IsSent is false.
            var list = new ListView { HasUnevenRows = true, IsPullToRefreshEnabled = true, VerticalOptions = LayoutOptions.FillAndExpand, ItemTemplate = new DataTemplate(CreateRow) };
            // These bindings are resolved by name against the view model; a property that does not
            // exist binds to nothing without an error.
            list.SetBinding(ListView.ItemsSourceProperty, "Items");
            list.SetBinding(ListView.RefreshCommandProperty, "RefreshCommand");
            list.SetBinding(ListView.IsRefreshingProperty, "IsRefreshing");
            // The placeholder presents %%d as the marker for the appointment date in the message.
            var text = new Editor { StyleId = "Message", AutoSize = EditorAutoSizeOption.TextChanges, Placeholder = "Message (%%d : date du rendez-vous)" };
            text.SetBinding(Editor.TextProperty, "Text");
            var send = new Button { Text = "Envoyer" };
            send.Clicked += async (s, e) =>
            {
                // Nothing listed yet (offline, or before the first load): nothing to send.
                if (_viewModel.Items != null)
                {
                    await sendAll();
                }
            };
            var feedBack = new Label();
            feedBack.SetBinding(Label.TextProperty, "FeedBack");
            var layout = new StackLayout { Margin = 10 };
            // Criteria go above the list in the order the subclass passed them; with none, as on
            // the all-patients page, the list comes first.
            foreach (View view in criteria)
            {
                layout.Children.Add(view);
            }
            layout.Children.Add(list);
            layout.Children.Add(text);
            layout.Children.Add(send);
            layout.Children.Add(feedBack);
            Content = layout;
            // The template goes first: set after the context, it leaves the content without one.
            ControlTemplate = (ControlTemplate)Application.Current.Resources["TemplateBase"];
            BindingContext = viewModel;
            // Hooked after the context is set, so the initial bindings do not reload; a change made
            // by the reload itself (the server's physician list) does not start another one.
            foreach (View view in criteria)
            {
                // Only Picker and DatePicker criteria are hooked; a criteria view of any other
                // type never triggers a reload.
                if (view is Picker picker)
                {
                    picker.SelectedIndexChanged += (s, e) => Reload();
                }
                if (view is DatePicker datePicker)
                {
                    datePicker.DateSelected += (s, e) => Reload();
                }
            }
        }

        /// <summary>
        /// The caller names the list property and the selected-item property; each item must expose
        /// DisplayValue, as PickerItem does.
        /// </summary>
        protected static Picker CreatePicker(string title, string items, string selectedItem)
        {
            var picker = new Picker { Title = title, ItemDisplayBinding = new Binding("DisplayValue") };
            picker.SetBinding(Picker.ItemsSourceProperty, items);
            picker.SetBinding(Picker.SelectedItemProperty, selectedItem);
            return picker;
        }

        /// <summary>
        /// With isVisible null the date picker is always shown; otherwise its visibility follows
        /// the named property, as ShowDates does on the summaries page.
        /// </summary>
        protected static DatePicker CreateDatePicker(string isVisible = null)
        {
            var datePicker = new DatePicker { StyleId = "Jour", Format = "dddd d MMMM yyyy" };
            datePicker.SetBinding(DatePicker.DateProperty, "Date");
            if (isVisible != null)
            {
                datePicker.SetBinding(IsVisibleProperty, isVisible);
            }
            return datePicker;
        }

        /// <summary>
        /// Runs again whenever the page comes back to the top, for example after a pushed page
        /// closes, so the list is loaded again.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            await _initialize();
        }

        private void Reload()
        {
            // A criteria change that arrives while a refresh is running is dropped, not queued.
            if (_viewModel.IsRefreshing)
            {
                return;
            }
            // Set before the command runs so the list shows its spinner and the guard above
            // already holds while the command is executing.
            _viewModel.IsRefreshing = true;
            _viewModel.RefreshCommand.Execute(null);
        }

        private static ViewCell CreateRow()
        {
            var box = new CheckBox { VerticalOptions = LayoutOptions.Center };
            box.SetBinding(CheckBox.IsToggledProperty, "IsSelected");
            var name = new Label { FontSize = 16 };
            name.SetBinding(Label.TextProperty, "Info.Patient.FullName");
            var phone = new Label { TextColor = Theme.SecondaryText };
            // TargetNullValue shows the app's no-number text when ReminderPhone is null.
            phone.SetBinding(Label.TextProperty, new Binding("ReminderPhone") { TargetNullValue = AppConfig.NoPhoneNumberFound });
            var sent = new Label { TextColor = Theme.Primary };
            // Example: a SentDate of 5 March at 14:07 shows "Envoyé le 05/03 14:07"; the year is
            // left out.
            sent.SetBinding(Label.TextProperty, new Binding("SentDate", stringFormat: "Envoyé le {0:dd/MM HH:mm}"));
            sent.SetBinding(IsVisibleProperty, "IsSent");
            return new ViewCell { View = new StackLayout { Orientation = StackOrientation.Horizontal, Padding = 5, Children = { box, new StackLayout { Spacing = 0, Children = { name, phone, sent } } } } };
        }
    }
}
