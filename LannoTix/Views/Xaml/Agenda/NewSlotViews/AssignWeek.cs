using System;
using System.Globalization;
using LannoTix.Models;
using LannoTix.ViewModels.Agenda;
using LannoTix.Views.PagesBase;
using Xamarin.Forms;

namespace LannoTix.Views.Xaml.Agenda.NewSlotViews
{
    /// <summary>
    /// Puts the physician's week template (kept on the server) in the week of the agenda's chosen time, as free slots;
    /// done, it closes the agenda's modal.
    /// </summary>
    public class AssignWeek : ContentPageBase
    {
        public AssignWeek(DateTime date, string userId)
        {
            Title = "Une semaine type";
            var viewModel = new NewSlotViewModel(date, userId, false, AppointmentStatus.Free);
            BindingContext = viewModel;
            ControlTemplate = (ControlTemplate)Application.Current.Resources["TemplateBase"];
            var monday = date.Date.AddDays(-(((int)date.DayOfWeek + 6) % 7));
            Content = new StackLayout
            {
                Padding = 10,
                Children =
                {
                    new Label { Text = string.Format(new CultureInfo("fr-FR"), "Ajouter les disponibilités de votre semaine type à la semaine du lundi {0:d MMMM}.", monday) },
                    new Button { Text = "Appliquer", Command = new Command(async () =>
                    {
                        if (await viewModel.AssignWeek())
                        {
                            await Navigation.PopModalAsync();
                        }
                    }) }
                }
            };
        }
    }
}
