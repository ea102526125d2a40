/*
 * Builds a message form with a title, a close button and a send button, styled through dynamic
 * resources. The caller sets the contact type with SetType, and that type is sent as it stands
 * along with the text. Send checks the text, calls the contact service resolved from MobileUnity,
 * then reads the service's IsSuccess to tell the user. The modal closes only after a success.
 */
using System;
using LannoTix.Interfaces.WebServices;
using LannoTix.Models.Api;
using Mobile.Core.Helpers;
using Xamarin.Forms;

namespace LannoTix.Views.Xaml
{
    /// <summary>
    /// A message to the support team (api/contact). Shown modally without a navigation bar, so it
    /// has its own close button.
    /// </summary>
    public class ContactView : ContentPage
    {
        private readonly Editor _message = new Editor { StyleId = "Message", Placeholder = "Votre message", HeightRequest = 200 };
        /// <summary>
        /// Stays at the enum's default value unless SetType is called before sending.
        /// </summary>
        private ContactType _type;

        public ContactView()
        {
            Title = "Contact";
            var title = new Label { Text = "Nous contacter" };
            title.SetDynamicResource(StyleProperty, "PageTitle");
            var close = new Button { Text = "Fermer" };
            close.SetDynamicResource(StyleProperty, "SecondaryButton");
            close.Clicked += async (s, e) => await Navigation.PopModalAsync();
            var send = new Button { Text = "Envoyer" };
            send.Clicked += Send_OnClicked;
            var buttons = new StackLayout { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.End, Children = { close, send } };
            Content = new ScrollView { Content = new StackLayout { Padding = 20, Spacing = 15, Children = { title, _message, buttons } } };
        }

        public void SetType(ContactType type)
        {
            _type = type;
        }

        private async void Send_OnClicked(object sender, EventArgs e)
        {
            // Blank or whitespace-only text stops here, before any call.
            if (string.IsNullOrWhiteSpace(_message.Text))
            {
                await DisplayAlert("Contact", "Merci de saisir votre message.", "Ok");
                return;
            }

            // The service is resolved on each send. Success is read from the service after the
            // awaited call, not from a return value.
            var service = MobileUnity.Resolve<IContactWebService>();
            await service.Send(_type, _message.Text);
            if (!service.IsSuccess)
            {
                // On failure the modal stays open with the text kept, so the user can send again.
                await DisplayAlert("Contact", "Le message n'a pas pu être envoyé, vérifiez votre connexion internet.", "Ok");
                return;
            }

            await DisplayAlert("Contact", "Votre message a bien été envoyé.", "Ok");
            await Navigation.PopModalAsync();
        }
    }
}
