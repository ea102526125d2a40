/*
 * Builds the new-patient form in code: four entries bound by property name to a
 * PatientEditViewModel, then a save button. The page closes only when the view model reports that
 * the save succeeded; otherwise it stays open with the typed values.
 */
using LannoTix.ViewModels.Patients;
using LannoTix.Views.PagesBase;
using Xamarin.Forms;

namespace LannoTix.Views.Xaml.PatientsView
{
    /// <summary>
    /// A new patient: names and phones (each number's type is read from it), saved to the server and kept here.
    /// </summary>
    public class PatientEditView : ContentPageBase
    {
        public PatientEditView()
        {
            Title = "Nouveau patient";
            var viewModel = new PatientEditViewModel();
            BindingContext = viewModel;
            ControlTemplate = (ControlTemplate)Application.Current.Resources["TemplateBase"];
            var form = new StackLayout { Padding = 10 };
            // Each tuple gives an entry's placeholder, the view model property it binds to and its
            // keyboard. A new field is added as one more tuple here.
            foreach (var (placeholder, path, keyboard) in new[]
            {
                ("Nom", nameof(viewModel.LastName), Keyboard.Text), ("Prénom", nameof(viewModel.FirstName), Keyboard.Text),
                ("Téléphone", nameof(viewModel.Phone), Keyboard.Telephone), ("Autre téléphone", nameof(viewModel.OtherPhone), Keyboard.Telephone)
            })
            {
                var entry = new Entry { Placeholder = placeholder, Keyboard = keyboard };
                entry.SetBinding(Entry.TextProperty, path);
                form.Children.Add(entry);
            }
            // Entry.Text binds two-way by default, so the view model already holds the typed text
            // when Save runs.
            form.Children.Add(new Button { Text = "Enregistrer", Command = new Command(async () =>
            {
                if (await viewModel.Save())
                {
                    await Navigation.PopAsync();
                }
            }) });
            Content = new ScrollView { Content = form };
        }
    }
}
