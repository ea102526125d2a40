/*
 * Lists five buttons, each pushing one SMS page onto the navigation stack: all patients, one day,
 * summaries, history, and the automatic-reminder help.
 */
using System;
using LannoTix.Models.Db;
using LannoTix.Views.Xaml.Reminders;
using Xamarin.Forms;

namespace LannoTix.Views.Xaml.SMS
{
    /// <summary>
    /// The full app's way to the SMS pages, whose home tiles only the SMS app shows.
    /// </summary>
    public class SmsView : ContentPage
    {
        public SmsView()
        {
            Title = "SMS";
            Content = new ScrollView
            {
                Content = new StackLayout
                {
                    Margin = 20,
                    Children =
                    {
                        Item("SMS à tous les patients", () => new SmsAllView()),
                        Item("SMS aux patients d'une journée", () => new SmsByDayView(SmsType.ByDay)),
                        Item("Récapitulatif par SMS", () => new SmsSummariesView()),
                        Item("Historique", () => new SmsLogsView()),
                        Item("Rappels SMS automatiques", () => new SmsAppInformation(false))
                    }
                }
            };
        }

        /// <summary>
        /// Takes a factory rather than a page, so no page is built until its button is tapped and
        /// each tap builds a fresh page with its own view model.
        /// </summary>
        private Button Item(string text, Func<Page> page)
        {
            var button = new Button { Text = text, HorizontalOptions = LayoutOptions.Fill };
            // A push, not a modal, which is why SmsAppInformation is given false and its Retour
            // then uses PopAsync.
            button.Clicked += async (s, e) => await Navigation.PushAsync(page());
            return button;
        }
    }
}
