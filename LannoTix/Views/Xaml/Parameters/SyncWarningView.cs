using LannoTix.Models.Local;
using LannoTix.ViewModels;
using LannoTix.Views.PagesBase;
using Xamarin.Forms;

namespace LannoTix.Views.Xaml.Parameters
{
    /// <summary>
    /// Asks before the local data switches between the physician's appointments and the whole office's; confirmed, the
    /// setting is saved and the data synchronised again before the page closes.
    /// </summary>
    public class SyncWarningView : ContentPageBase
    {
        public SyncWarningView()
        {
            var viewModel = new SynchronizationViewModel(false);
            var toOffice = !UserSettings.Current.SyncOffice;
            var resources = Application.Current.Resources;
            Title = "Synchronisation";
            BindingContext = viewModel;
            ControlTemplate = (ControlTemplate)resources["TemplateBase"];
            Content = new StackLayout
            {
                Padding = 20,
                Children =
                {
                    new Label { Text = toOffice ? "Synchroniser tout le cabinet ?" : "Ne synchroniser que vos rendez-vous ?", Style = (Style)resources["FormSectionTitle"] },
                    new Label
                    {
                        Text = toOffice
                            ? "Les rendez-vous de tous les praticiens du cabinet seront copiés sur cet appareil : la synchronisation sera plus longue."
                            : "Seuls vos rendez-vous resteront sur cet appareil."
                    },
                    new Button { Text = "Confirmer", Command = new Command(async () =>
                    {
                        UserSettings.Current.SyncOffice = toOffice;
                        UserSettings.Current.Save();
                        await viewModel.RefreshAll();
                        // A failed synchronisation leaves its message on screen; the setting stays for the next one.
                        if (!viewModel.MessageBox.IsVisible)
                        {
                            await Navigation.PopModalAsync();
                        }
                    }) },
                    new Button { Text = "Annuler", Style = (Style)resources["SecondaryButton"], Command = new Command(async () => await Navigation.PopModalAsync()) }
                }
            };
        }
    }
}
