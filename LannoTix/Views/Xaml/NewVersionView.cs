using System;
using LannoTix.Interfaces;
using LannoTix.Models.Api;
using LannoTix.Services;
using Mobile.Core.Helpers;
using Mobile.Core.Interfaces;
using Xamarin.Forms;

namespace LannoTix.Views.Xaml
{
    /// <summary>
    /// The newer version the server publishes, and the way to the store to install it.
    /// </summary>
    public class NewVersionView : ContentPage
    {
        private readonly Label _text = new Label { HorizontalTextAlignment = TextAlignment.Center };
        private AppVersion _version;

        /// <param name="version">Null: the page asks the server.</param>
        /// <param name="fromHome">Opened from the home tile.</param>
        public NewVersionView(AppVersion version, bool fromHome)
        {
            _version = version;
            Title = "Mettre à jour";
            var update = new Button { Text = "Mettre à jour", HorizontalOptions = LayoutOptions.Center };
            update.Clicked += (s, e) => MobileUnity.Resolve<IDeviceApi>().RateApp();
            Content = new StackLayout { Padding = 30, Spacing = 20, Children = { _text, update } };
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            _version = _version ?? await new VersionService().NewVersion();
            var running = MobileUnity.Resolve<IAppInfo>().VersionName;
            _text.Text = _version == null ? $"Vous utilisez la dernière version ({running})." : $"La version {_version.VersionName} est disponible.\nVous utilisez la version {running}.";
        }
    }
}
