/*
 * Lists the view model's appointments through the app's full-date cell template and reloads them
 * each time the page appears. A tap clears the selection, then offers confirm or cancel in an
 * action sheet, and the chosen status goes to the view model's SetStatus. A label bound to the
 * same list shows when it is empty.
 */
using System.Threading.Tasks;
using LannoTix.Models;
using LannoTix.Models.Db;
using LannoTix.ViewModels.Appointments;
using LannoTix.Views.PagesBase;
using Xamarin.Forms;

namespace LannoTix.Views.Xaml.AppointmentViews
{
    /// <summary>
    /// The appointments waiting for an answer (to be confirmed, or to be cancelled); a tap confirms or cancels one.
    /// </summary>
    public class AppointmentToDoView : ContentPageBase
    {
        private readonly AppointmentToDoViewModel _viewModel = new AppointmentToDoViewModel();

        public AppointmentToDoView()
        {
            Title = "RDV à confirmer";
            BindingContext = _viewModel;
            var resources = Application.Current.Resources;
            ControlTemplate = (ControlTemplate)resources["TemplateBase"];
            var list = new ListView { HasUnevenRows = true, ItemTemplate = (DataTemplate)resources["AppointmentFullDateCellTemplate"] };
            list.SetBinding(ListView.ItemsSourceProperty, nameof(_viewModel.Appointments));
            list.ItemTapped += async (sender, e) =>
            {
                // Clearing the selection keeps no row highlighted and lets the same row be tapped
                // again.
                list.SelectedItem = null;
                await Answer((Appointment)e.Item);
            };
            var empty = new Label { Text = "Aucun rendez-vous à confirmer.", Style = (Style)resources["NoInfoLabel"], Margin = 10 };
            // Visibility follows the list itself through EmptyListToVisibleConverter, so it tracks
            // each reload.
            empty.SetBinding(IsVisibleProperty, new Binding(nameof(_viewModel.Appointments), converter: (IValueConverter)resources["EmptyListToVisibleConverter"]));
            Content = new StackLayout { Children = { empty, list } };
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            await _viewModel.Initialize();
        }

        private async Task Answer(Appointment appointment)
        {
            var choice = await DisplayActionSheet(appointment.Subject, "Retour", null, "Confirmer le rdv", "Annuler le rdv");
            // Retour, or closing the sheet, matches neither text, so the status is left alone.
            if (choice == "Confirmer le rdv" || choice == "Annuler le rdv")
            {
                await _viewModel.SetStatus(appointment, choice == "Confirmer le rdv" ? AppointmentStatus.Confirmed : AppointmentStatus.Cancelled);
            }
        }
    }
}
