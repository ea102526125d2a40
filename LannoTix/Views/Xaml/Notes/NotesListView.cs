/*
 * Shows notes as NoteItemView cards in a bindable stack. The whole list is reloaded from the local
 * database each time the page appears and after a successful delete. Stored notes and the current
 * physician's appointments that have a description are merged into one list of NoteItemViewModel,
 * sorted by date. Editing pushes the note form, and deleting asks first, then goes through the
 * same form view model.
 */
using System.Linq;
using System.Threading.Tasks;
using LannoTix.DataAccessLayer;
using LannoTix.Models.Db;
using LannoTix.Models.Local;
using LannoTix.ViewModels.Notes;
using Mobile.Forms.Core.Views.BindableLayouts;
using Xamarin.Forms;

namespace LannoTix.Views.Xaml.Notes
{
    /// <summary>
    /// The user's notes and their appointments' notes (descriptions), newest first, as note cards (the
    /// home tile counts the notes); a tap edits a note and its bin deletes it once confirmed.
    /// </summary>
    public class NotesListView : ContentPage
    {
        private readonly BindableStackLayout _list = new BindableStackLayout { Padding = 6 };

        public NotesListView()
        {
            Title = "Notes";
            // The template runs once per card, so each card gets its own pair of handlers, and
            // both call back into this page.
            _list.ItemTemplate = new DataTemplate(() =>
            {
                var card = new NoteItemView();
                card.EditClicked += async (s, vm) => await Navigation.PushAsync(new CreateOrUpdateNoteView(vm.Id, vm.IsAppointment));
                card.DeleteClicked += Delete;
                return card;
            });
            Content = new ScrollView { Content = _list };
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            await Load();
        }

        private async Task Load()
        {
            var notes = (await DbAccessor.Current.GetAllAsync<Note>()).Select(x => new NoteItemViewModel(x));
            // The null-conditional chain gives null when there is no office physician list or no
            // current physician in it.
            var userId = UserSettings.Current.OfficePhysicians?.Current?.Id;
            var appointments = (await DbAccessor.Current.GetAllAsync<Appointment>()).Where(x => x.PhysicianId == userId && !string.IsNullOrEmpty(x.Description));
            // OrderByDescending is a stable sort, so on equal dates the notes keep their place
            // ahead of the appointments. ToList runs the whole query once, here.
            _list.ItemsSource = notes.Concat(appointments.Select(x => new NoteItemViewModel(x))).OrderByDescending(x => x.Date).ToList();
        }

        private async void Delete(object sender, NoteItemViewModel note)
        {
            if (!await DisplayAlert("Suppression", "Supprimer cette note ?", "Supprimer", "Annuler"))
            {
                return;
            }

            // The deletion works on a fresh form view model that first loads the item by its id
            // and by whether it is an appointment.
            var form = new CreateOrUpdateNoteViewModel();
            await form.InitializeNote(note.Id, note.IsAppointment);
            if (await form.Delete())
            {
                // The list is reloaded only on success; on failure it is left as it was and an
                // alert explains.
                await Load();
            }
            else
            {
                await DisplayAlert("Suppression", "La note n'a pas pu être supprimée.", "OK");
            }
        }
    }
}
