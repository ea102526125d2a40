/*
 * Keeps two sections, makes one tab button from each section's title, and swaps the chosen section
 * into a single content holder. Setting the parent page passes it to both sections, but the page's
 * appearing and disappearing reach only the section on show. Switching calls the old section's
 * OnDisappearing before the swap and the new one's OnAppearing after it.
 */
using System.Threading.Tasks;
using LannoTix.Interfaces.Views;
using LannoTix.Views.PagesBase;
using Xamarin.Forms;

namespace LannoTix.Views.WPF.SyncViews
{
    /// <summary>
    /// The "Synchronisation" section of the desktop settings: patient sync and patients to bill,
    /// one at a time; the one shown gets the appearing and disappearing.
    /// </summary>
    public class SyncParametersView : ContentView, IWrappedView
    {
        /// <summary>
        /// Each section must implement IWrappedView, because the tab titles, ParentPage and Current
        /// all cast to it.
        /// </summary>
        private readonly View[] _sections = { new SyncPatientView(), new PatientDebtsView() };
        private readonly ContentView _section = new ContentView { VerticalOptions = LayoutOptions.FillAndExpand };
        private ContentPageBase _parentPage;

        public SyncParametersView()
        {
            var tabs = new StackLayout { Orientation = StackOrientation.Horizontal, Margin = 10 };
            foreach (View section in _sections)
            {
                var tab = new Button { Text = ((IWrappedView)section).Title };
                tab.Clicked += async (sender, e) => await Select(section);
                tabs.Children.Add(tab);
            }
            // The first section is on show before any tab is tapped, so Current always has a
            // section.
            _section.Content = _sections[0];
            Content = new StackLayout { Children = { tabs, _section } };
        }

        public string Title => "Synchronisation";

        public ContentPageBase ParentPage
        {
            get => _parentPage;
            set
            {
                _parentPage = value;
                foreach (IWrappedView section in _sections)
                {
                    section.ParentPage = value;
                }
            }
        }

        private IWrappedView Current => (IWrappedView)_section.Content;

        public Task OnAppearing() => Current.OnAppearing();

        public Task OnDisappearing() => Current.OnDisappearing();

        private async Task Select(View section)
        {
            // A tap on the tab already on show does nothing, so that section never gets a second
            // OnAppearing without an OnDisappearing between them.
            if (section == _section.Content)
            {
                return;
            }
            await Current.OnDisappearing();
            _section.Content = section;
            await Current.OnAppearing();
        }
    }
}
