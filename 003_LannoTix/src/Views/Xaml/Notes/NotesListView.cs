using System.Linq;
using System.Threading.Tasks;
using LannoTix.DataAccessLayer;
using LannoTix.Models.Db;
using LannoTix.ViewModels.Notes;
using Mobile.Forms.Core.Views.BindableLayouts;
using Xamarin.Forms;

namespace LannoTix.Views.Xaml.Notes
{
    /// <summary>
    /// The user's notes, newest first, as note cards (the home tile counts them all); a tap edits a
    /// note and its bin deletes it once confirmed.
    /// </summary>
    public class NotesListView : ContentPage
    {
        private readonly BindableStackLayout _list = new BindableStackLayout { Padding = 6 };

        public NotesListView()
        {
            Title = "Notes";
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
            var notes = await DbAccessor.Current.GetAllAsync<Note>();
            _list.ItemsSource = notes.OrderByDescending(x => x.Date).Select(x => new NoteItemViewModel(x)).ToList();
        }

        private async void Delete(object sender, NoteItemViewModel note)
        {
            if (!await DisplayAlert("Suppression", "Supprimer cette note ?", "Supprimer", "Annuler"))
            {
                return;
            }

            if (await CreateOrUpdateNoteViewModel.DeleteNote(note.Id))
            {
                await Load();
            }
            else
            {
                await DisplayAlert("Suppression", "La note n'a pas pu être supprimée.", "OK");
            }
        }
    }
}
