/*
 * Shows a fixed French help page with a heading and three setup steps for the automatic SMS
 * reminders, followed by a Retour button that closes the page.
 */
using Xamarin.Forms;

namespace LannoTix.Views.Xaml.SMS
{
    /// <summary>
    /// Tells where the automatic SMS reminders come from: the SMS app, on an Android phone.
    /// </summary>
    public class SmsAppInformation : ContentPage
    {
        /// <param name="shouldModal">True when pushed modally, so "Retour" pops the modal stack.</param>
        public SmsAppInformation(bool shouldModal)
        {
            Title = "Rappel SMS";
            // The button is created ahead of the layout so its handler can be attached and the
            // button can be placed last among the children.
            var back = new Button { Text = "Retour" };
            back.Clicked += async (s, e) =>
            {
                // The flag must match how the caller showed the page, because the two pops act on
                // different navigation stacks.
                if (shouldModal)
                {
                    await Navigation.PopModalAsync();
                }
                else
                {
                    await Navigation.PopAsync();
                }
            };
            // The ScrollView keeps the steps and the button reachable on short screens.
            Content = new ScrollView
            {
                Content = new StackLayout
                {
                    Margin = 20,
                    Children =
                    {
                        new Label { FontSize = 18, Text = "Les rappels SMS automatiques sont envoyés par l'application SMS, depuis un téléphone Android." },
                        new Label { Text = "1- Installez l'application SMS sur le téléphone qui enverra les rappels." },
                        new Label { Text = "2- Connectez-vous avec le même compte." },
                        new Label { Text = "3- Dans Configurer, Paramètres SMS, activez les rappels SMS automatiques." },
                        back
                    }
                }
            };
        }
    }
}
