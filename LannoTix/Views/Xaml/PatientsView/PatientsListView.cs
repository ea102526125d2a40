/*
 * A searchable patient list built to be subclassed. The search bar and the list bind to a
 * PatientsViewModel, which callers supply through SetViewModel. A tapped patient goes to Picked,
 * which by default awaits the callback given to the constructor. Subclasses override Picked to
 * change what a pick does and can add controls to Root.
 */
using System;
using System.Threading.Tasks;
using LannoTix.Models.Db;
using LannoTix.ViewModels.Patients;
using LannoTix.Views.PagesBase;
using Xamarin.Forms;

namespace LannoTix.Views.Xaml.PatientsView
{
    /// <summary>
    /// Search the patients and pick one; the caller's callback says what a pick does.
    /// </summary>
    public class PatientsListView : ContentPageBase
    {
        private readonly Func<Patient, Task> _callback;
        private PatientsViewModel _viewModel;

        public PatientsListView(Func<Patient, Task> callback)
        {
            _callback = callback;
            Title = "Patients";
            var search = new SearchBar { Placeholder = "Rechercher un patient", StyleId = "Rechercher" };
            search.SetBinding(SearchBar.TextProperty, nameof(PatientsViewModel.Search));
            var list = new ListView
            {
                ItemTemplate = new DataTemplate(() =>
                {
                    var cell = new TextCell();
                    cell.SetBinding(TextCell.TextProperty, nameof(Patient.FullName));
                    // The detail line shows only the first phone number in the patient's list.
                    cell.SetBinding(TextCell.DetailProperty, "PhoneNumbers[0].Phone");
                    return cell;
                })
            };
            list.SetBinding(ListView.ItemsSourceProperty, nameof(PatientsViewModel.Patients));
            list.ItemTapped += async (sender, e) =>
            {
                // Clearing the selection removes the highlight and lets the same patient be tapped
                // again.
                list.SelectedItem = null;
                await Picked((Patient)e.Item);
            };
            Content = Root = new StackLayout { Children = { search, list } };
        }

        protected StackLayout Root { get; }

        public void SetViewModel(PatientsViewModel viewModel)
        {
            BindingContext = _viewModel = viewModel;
        }

        /// <summary>
        /// SetViewModel must have been called before the page appears; otherwise _viewModel is
        /// still null here.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            await _viewModel.Initialize();
        }

        protected virtual Task Picked(Patient patient)
        {
            return _callback(patient);
        }
    }
}
