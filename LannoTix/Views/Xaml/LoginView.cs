/*
 * Builds the sign-in form in code and binds its entries and remember-me box to a LoginViewModel,
 * which is also the page's binding context. On each appearance the page tries auto-connect;
 * otherwise the user signs in with the button. Both successful paths go to the home page with the
 * push message received at construction, and differ only in the last flag passed.
 */
using System;
using LannoTix.Models.Api.Push;
using LannoTix.Services;
using LannoTix.ViewModels;
using LannoTix.Views.UserControls;
using Xamarin.Forms;

namespace LannoTix.Views.Xaml
{
    /// <summary>
    /// The first page: sign-in, or straight on to home for a remembered user with auto-connect.
    /// </summary>
    public class LoginView : ContentPage
    {
        private readonly LoginViewModel _viewModel = new LoginViewModel();
        private readonly PushNotificationDataModel _pushData;

        /// <param name="pushData">The push message that started the app, opened once home shows.</param>
        public LoginView(PushNotificationDataModel pushData)
        {
            _pushData = pushData;
            Title = "Connexion";
            BindingContext = _viewModel;
            SetDynamicResource(ControlTemplateProperty, "TemplateBase");
            var username = new Entry { Placeholder = "Identifiant" };
            username.SetBinding(Entry.TextProperty, nameof(LoginViewModel.Username));
            var password = new Entry { Placeholder = "Mot de passe", IsPassword = true };
            password.SetBinding(Entry.TextProperty, nameof(LoginViewModel.Password));
            var rememberMe = new CheckBoxLabel { Text = "Se souvenir de moi" };
            rememberMe.SetBinding(CheckBoxLabel.IsToggledProperty, nameof(LoginViewModel.RememberMe));
            var signIn = new Button { Text = "Se connecter", HorizontalOptions = LayoutOptions.Center };
            signIn.Clicked += SignIn_OnClicked;
            Content = new ScrollView { Content = new StackLayout { Padding = 30, Spacing = 15, Children = { username, password, rememberMe, signIn } } };
        }

        /// <summary>
        /// Runs on every appearance, not only the first, so coming back to this page tries
        /// auto-connect again.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            if (await _viewModel.AutoConnect())
            {
                await NavigationService.ToHomePage(_pushData, false, false);
            }
        }

        private async void SignIn_OnClicked(object sender, EventArgs e)
        {
            if (await _viewModel.SignIn())
            {
                // Same destination as auto-connect, but with the last flag true for a sign-in made
                // from the form.
                await NavigationService.ToHomePage(_pushData, false, true);
            }
        }
    }
}
