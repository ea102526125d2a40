using LannoTix.ViewModels.Reminders;
using Mobile.Forms.Core.Converters;
using Xamarin.Forms;

namespace LannoTix.Views.Xaml.Reminders
{
    /// <summary>
    /// The patients the reminder pass would text now (one SMS each, with all their appointments of
    /// the day), and the button that runs the pass.
    /// </summary>
    public class SendRemindersView : ContentPage
    {
        private readonly SendRemindersViewModel _viewModel = new SendRemindersViewModel();

        public SendRemindersView()
        {
            Title = "Rappel SMS";
            var list = new ListView { VerticalOptions = LayoutOptions.FillAndExpand, ItemTemplate = new DataTemplate(() =>
            {
                var cell = new TextCell();
                cell.SetBinding(TextCell.TextProperty, "Patient.FullName");
                cell.SetBinding(TextCell.DetailProperty, new Binding("Appointments[0].StartDateTime", stringFormat: "{0:dddd d MMMM HH:mm}"));
                return cell;
            }) };
            list.SetBinding(ListView.ItemsSourceProperty, "Appointments");
            var none = new Label { Text = "Aucun rappel à envoyer." };
            none.SetBinding(IsVisibleProperty, new Binding("Appointments", converter: new EmptyListToVisibleConverter()));
            var send = new Button { Text = "Envoyer les rappels" };
            send.Clicked += async (s, e) => await _viewModel.Send();
            var feedBack = new Label { FontSize = 18 };
            feedBack.SetBinding(Label.TextProperty, "FeedBack");
            var title = new Label { Text = "Rappels à envoyer" };
            title.SetDynamicResource(StyleProperty, "FormSectionTitle");
            Content = new StackLayout { Margin = 10, Children = { title, none, list, send, feedBack } };
            // The template goes first: set after the context, it leaves the content without one.
            ControlTemplate = (ControlTemplate)Application.Current.Resources["TemplateBase"];
            BindingContext = _viewModel;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            await _viewModel.Initialize();
        }
    }
}
