/*
 * Builds the appointment form in code over a NewSlotViewModel, whose HasPatient and HasMotive
 * flags decide whether the patient picker and the motive entry appear. Each input is bound to a
 * view-model property by name, so the view model holds every value and Save only asks it to save.
 * Derived pages pass their own view model and title to the protected constructor, and can override
 * Close to leave the page another way.
 */
using System;
using System.Threading.Tasks;
using LannoTix.ViewModels.Agenda;
using LannoTix.Views.PagesBase;
using LannoTix.Views.Xaml.PatientsView;
using Xamarin.Forms;

namespace LannoTix.Views.Xaml.Agenda.NewSlotViews
{
    /// <summary>
    /// The new-appointment form at the agenda's chosen time, for a patient or, when private, for the physician alone.
    /// Saving closes the agenda's modal. NewSlotView and NewAppointment are the same form.
    /// </summary>
    public class NewSlotAddPatientView : ContentPageBase
    {
        /// <summary>
        /// Protected, so derived pages can reach the patient selection and the other state after
        /// construction.
        /// </summary>
        protected readonly NewSlotViewModel ViewModel;

        public NewSlotAddPatientView(DateTime date, string userId, bool isPrivate)
            : this(new NewSlotViewModel(date, userId, isPrivate), isPrivate ? "Un rdv personnel" : "Un patient")
        {
        }

        protected NewSlotAddPatientView(NewSlotViewModel viewModel, string title)
        {
            Title = title;
            // The page's BindingContext and ViewModel are the same object, and the bindings by
            // path resolve against it.
            BindingContext = ViewModel = viewModel;
            ControlTemplate = (ControlTemplate)Application.Current.Resources["TemplateBase"];
            var form = new StackLayout { Padding = 10 };
            // The label also names the input (StyleId), as an x:Name would.
            void Add(string label, View input)
            {
                input.StyleId = label;
                form.Children.Add(new Label { Text = label, Style = (Style)Application.Current.Resources["EntryTitle"] });
                form.Children.Add(input);
            }
            if (viewModel.HasPatient)
            {
                // The picker binds to the view model's own selection object, not to the page.
                Add("Patient", new SelectPatientView { BindingContext = viewModel.SelectPatient });
            }
            Add("Date", Bound(new DatePicker(), DatePicker.DateProperty, nameof(viewModel.Date)));
            Add("Heure", Bound(new TimePicker(), TimePicker.TimeProperty, nameof(viewModel.Time)));
            Add("Durée (minutes)", Bound(new Picker { ItemsSource = viewModel.Durations }, Picker.SelectedItemProperty, nameof(viewModel.Duration)));
            if (viewModel.HasMotive)
            {
                // The motive entry has no label, so Add is not used and its placeholder stands in
                // for one.
                form.Children.Add(Bound(new Entry { Placeholder = "Motif" }, Entry.TextProperty, nameof(viewModel.Motive)));
            }
            form.Children.Add(new Button { Text = "Enregistrer", Command = new Command(Save) });
            Content = new ScrollView { Content = form };
        }

        private static View Bound(View input, BindableProperty property, string path)
        {
            input.SetBinding(property, path);
            return input;
        }

        private async void Save()
        {
            // The page closes only when the view model reports success; otherwise it stays open
            // with the values entered.
            if (await ViewModel.Save())
            {
                await Close();
            }
        }

        /// <summary>
        /// Pages that are not shown modally override this. The base version pops the agenda's
        /// modal.
        /// </summary>
        protected virtual Task Close()
        {
            return Navigation.PopModalAsync();
        }
    }
}
