/*
 * Lives inside a page wrapper that forwards appearing and disappearing. On appearing, it fetches
 * the notification settings through its view model and rebuilds one checkbox per setting. Toggling
 * a box writes straight onto that setting object. On disappearing, the view model saves them all,
 * and an alert shows if that fails. A null settings list is shown as a connection message instead
 * of boxes.
 */
using System.Threading.Tasks;
using LannoTix.Converters;
using LannoTix.Interfaces.Views;
using LannoTix.ViewModels.Parameters;
using LannoTix.Views.PagesBase;
using LannoTix.Views.UserControls;
using Xamarin.Forms;

namespace LannoTix.Views.Xaml.Parameters
{
    /// <summary>
    /// One tick per notification the account offers; the choices are sent when the view is left.
    /// </summary>
    public class NotificationsParametersView : ScrollView, IWrappedView
    {
        private readonly NotificationsParametersViewModel _viewModel = new NotificationsParametersViewModel();
        private readonly StackLayout _list = new StackLayout { Padding = 20, Spacing = 15 };

        public NotificationsParametersView()
        {
            BindingContext = _viewModel;
            Content = _list;
        }

        public string Title => "Notifications";

        public ContentPageBase ParentPage { get; set; }

        public async Task OnAppearing()
        {
            await _viewModel.Initialize();
            // Clearing first keeps the boxes from doubling each time the page appears again.
            _list.Children.Clear();
            if (_viewModel.Settings == null)
            {
                _list.Children.Add(new Label { Text = "Les notifications n'ont pas pu être chargées, vérifiez votre connexion internet." });
                return;
            }

            var titles = new NotificationTitleConverter();
            foreach (var setting in _viewModel.Settings)
            {
                var box = new CheckBoxLabel { Text = (string)titles.Convert(setting.NotificationType, typeof(string), null, null), IsToggled = setting.IsEnabled };
                // The lambda captures this iteration's setting, because foreach variables are per
                // iteration, so each box changes only its own setting.
                box.Toggled += (s, e) => setting.IsEnabled = e.Value;
                _list.Children.Add(box);
            }
        }

        public async Task OnDisappearing()
        {
            // Save runs on every disappearance, even when nothing was toggled.
            if (!await _viewModel.Save())
            {
                await ParentPage.DisplayAlert("Notifications", "Vos choix n'ont pas pu être enregistrés, vérifiez votre connexion internet.", "Ok");
            }
        }
    }
}
