/*
 * Lists SMS log entries from a RemindersSummaryViewModel, which is the page's binding context. A
 * switch also shows entries that sent no SMS, and a button clears the history once confirmed. The
 * view model is initialized each time the page appears and again each time the switch is toggled.
 * The help text at the top shows only when the page is opened with help set. Each row comes from
 * CreateRow: a type icon beside the date, the number of SMS sent and the log text.
 */
using LannoTix.Converters;
using LannoTix.ViewModels.Reminders;
using LannoTix.Views.UserControls;
using Mobile.Forms.Core.Converters;
using Mobile.Forms.Core.Views;
using Xamarin.Forms;

namespace LannoTix.Views.Xaml.Reminders
{
    /// <summary>
    /// The SMS sends of this phone, newest first. Opened as help from the SMS settings, it first
    /// tells when the automatic reminders go out.
    /// </summary>
    public class SmsLogsView : ContentPage
    {
        private readonly RemindersSummaryViewModel _viewModel = new RemindersSummaryViewModel();

        public SmsLogsView(bool help = false)
        {
            Title = "Historique";
            var includeLogsAt0 = new Switch { StyleId = "IncludeLogsAt0" };
            includeLogsAt0.SetBinding(Switch.IsToggledProperty, "IncludeLogsAt0");
            // The view model does not reload by itself when the filter changes.
            includeLogsAt0.Toggled += async (s, e) => await _viewModel.Initialize();
            // Uneven rows let each row take the height its three stacked labels need.
            var list = new ListView { HasUnevenRows = true, VerticalOptions = LayoutOptions.FillAndExpand, ItemTemplate = new DataTemplate(CreateRow) };
            list.SetBinding(ListView.ItemsSourceProperty, "Traces");
            var clean = new Button { Text = "Effacer l'historique" };
            clean.Clicked += async (s, e) =>
            {
                // Cancelling the alert leaves the history untouched; only the confirm button
                // clears it.
                if (await DisplayAlert("Historique", "Effacer tout l'historique des SMS ? Les patients ne seront plus marqués comme ayant reçu un SMS.", "Effacer", "Annuler"))
                {
                    await _viewModel.CleanTraces();
                }
            };
            Content = new StackLayout
            {
                Margin = 10,
                Children =
                {
                    new Label
                    {
                        // While hidden, the label takes no space in the stack, so the switch row
                        // moves to the top.
                        IsVisible = help,
                        Text = "Les rappels automatiques partent de ce téléphone une fois par jour : le matin dès 8h pour les rendez-vous du jour, "
                            + "ou l'après-midi dès 16h30 pour ceux du lendemain, selon la période choisie, et jamais après 21h. "
                            + "Chaque envoi apparaît ci-dessous."
                    },
                    new StackLayout { Orientation = StackOrientation.Horizontal, Children = { new Label { Text = "Afficher les envois sans SMS", VerticalOptions = LayoutOptions.Center }, includeLogsAt0 } },
                    list,
                    clean
                }
            };
            // The switch, the list and each row's bindings resolve against this view model.
            BindingContext = _viewModel;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            await _viewModel.Initialize();
        }

        /// <summary>
        /// Static, so rows hold no tie to the page; each binding in a row resolves against that
        /// row's log item.
        /// </summary>
        private static ViewCell CreateRow()
        {
            var icon = new AwesomeLabelV5 { FontSize = 24, TextColor = Theme.Primary, VerticalOptions = LayoutOptions.Center, WidthRequest = 40 };
            // The converter turns the log's Type into an icon, as LogDateConverter formats the
            // date below.
            icon.SetBinding(AwesomeLabelV5.IconProperty, new Binding("Type", converter: new SmsLogTypeToIconConverter()));
            var date = new Label { FontAttributes = FontAttributes.Bold };
            date.SetBinding(Label.TextProperty, new Binding("Date", converter: new LogDateConverter()));
            var sent = new Label();
            // Example: SmsSent 3 reads "3 SMS envoyé(s)".
            sent.SetBinding(Label.TextProperty, new Binding("SmsSent", stringFormat: "{0} SMS envoyé(s)"));
            var text = new Label { TextColor = Theme.SecondaryText };
            text.SetBinding(Label.TextProperty, "Text");
            return new ViewCell { View = new StackLayout { Orientation = StackOrientation.Horizontal, Padding = 5, Children = { icon, new StackLayout { Spacing = 0, Children = { date, sent, text } } } } };
        }
    }
}
