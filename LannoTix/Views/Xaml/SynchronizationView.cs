using System;
using LannoTix.Models.Local;
using LannoTix.ViewModels;
using Xamarin.Forms;

namespace LannoTix.Views.Xaml
{
    /// <summary>
    /// Shown modally: downloads the user's data again (SynchronizationViewModel.RefreshAll) and
    /// closes itself when done; a failure stays on screen until the user closes it.
    /// </summary>
    public class SynchronizationView : ContentPage
    {
        private readonly SynchronizationViewModel _viewModel = new SynchronizationViewModel(false);
        private readonly Button _closeButton = new Button { Text = "Fermer", IsVisible = false, HorizontalOptions = LayoutOptions.Center };
        private bool _isStarted;

        /// <param name="isFirst">The user's first synchronisation, or one asked for by home.</param>
        public SynchronizationView(bool isFirst)
        {
            Title = "Synchronisation";
            BindingContext = _viewModel;
            SetDynamicResource(ControlTemplateProperty, "TemplateBase");
            var title = new Label { Text = "Synchronisation des données locales" };
            title.SetDynamicResource(StyleProperty, "PageTitle");
            var text = new Label { Text = isFirst ? "Vos patients, rendez-vous et notes sont téléchargés sur cet appareil." : "Vos patients, rendez-vous et notes sont téléchargés à nouveau." };
            var progress = new ProgressBar();
            progress.SetBinding(ProgressBar.ProgressProperty, nameof(SynchronizationViewModel.Progress));
            _closeButton.Clicked += async (s, e) => await Navigation.PopModalAsync();
            Content = new StackLayout { Padding = 30, Spacing = 20, Children = { title, text, progress, _closeButton } };
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Appearing again (after an alert, for instance) does not start a second download.
            if (_isStarted)
            {
                return;
            }

            _isStarted = true;
            await _viewModel.RefreshAll();
            if (_viewModel.Progress < 1)
            {
                _closeButton.IsVisible = true;
                return;
            }

            // The initial synchronisation is done: home stops asking for it.
            UserSettings.Current.HasConfiguredApplication = true;
            UserSettings.Current.Save();
            await Navigation.PopModalAsync();
        }
    }
}
