/*
 * Shows three fixed text slides and two buttons, both of which close the modal. Each appearing
 * stores the current time from the IDateTimeService as the last showing and saves the settings at
 * once. The page that opens this one makes the once-a-day check against that value. The second
 * button also sets HideDocumentSlider and saves before closing.
 */
using LannoTix.Models.Local;
using Mobile.Core.Helpers;
using Mobile.Core.Interfaces;
using Xamarin.Forms;

namespace LannoTix.Views.Xaml.Documents.Presentation
{
    /// <summary>
    /// The introduction to documents, shown modally by DocumentsView at most once a day: showing it
    /// counts for the day, and "Ne plus afficher" hides it for good.
    /// </summary>
    public class DocumentsPresentationView : ContentPage
    {
        private static readonly string[] Slides =
        {
            "Photographiez ordonnances, bilans et comptes rendus : ils sont envoyés sur votre compte.",
            "Hors connexion, les photos attendent dans « Envois en attente » et partent plus tard.",
            "Triez vos documents, téléchargez-les sur le téléphone ou supprimez-les."
        };

        public DocumentsPresentationView()
        {
            var close = new Button { Text = "Compris" };
            close.Clicked += async (s, e) => await Navigation.PopModalAsync();
            var hide = new Button { Text = "Ne plus afficher" };
            hide.SetDynamicResource(StyleProperty, "SecondaryButton");
            hide.Clicked += async (s, e) =>
            {
                // The flag is saved here, at the tap, because the page saves nothing when it
                // closes.
                UserSettings.Current.HideDocumentSlider = true;
                UserSettings.Current.Save();
                await Navigation.PopModalAsync();
            };
            var page = new StackLayout { Padding = 20, Spacing = 20 };
            // Each slide becomes one large label, in the order the array gives.
            foreach (var slide in Slides)
            {
                page.Children.Add(new Label { Text = slide, FontSize = 20 });
            }

            page.Children.Add(close);
            page.Children.Add(hide);
            Content = new ScrollView { Content = page };
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The time comes from the resolved date service and is saved at once, so the showing
            // counts even if the user leaves without using either button.
            UserSettings.Current.LastDocumentSliderView = MobileUnity.Resolve<IDateTimeService>().Now;
            UserSettings.Current.Save();
        }
    }
}
