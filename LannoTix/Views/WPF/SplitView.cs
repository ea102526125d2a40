using System.Threading.Tasks;
using LannoTix.Interfaces.Views;
using LannoTix.Views.PagesBase;
using LannoTix.Views.UserControls;
using Xamarin.Forms;

namespace LannoTix.Views.WPF
{
    /// <summary>
    /// Desktop settings page: the menu (PageMenu) on the left, the chosen section (a wrapped view) on
    /// the right. The section appears and disappears with the page and when another one is chosen, as
    /// the sections load and save their settings then.
    /// </summary>
    public class SplitView : ContentPageBase
    {
        private readonly ScrollView _menu = new ScrollView { WidthRequest = 280 };
        private readonly ContentView _section = new ContentView { HorizontalOptions = LayoutOptions.FillAndExpand };
        private IWrappedView _current;
        private View _menuItem;

        /// <summary>
        /// Set from the section's OnAppearing to its OnDisappearing, so that neither runs twice (a page
        /// may choose its first section in OnAppearing before calling the base).
        /// </summary>
        private bool _isShown;

        public SplitView()
        {
            Content = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 0,
                Children = { _menu, new BoxView { WidthRequest = 1, Color = Theme.DividerColor }, _section }
            };
        }

        public View PageMenu
        {
            get => _menu.Content;
            set => _menu.Content = value;
        }

        public Task SetView<T>(View menuItem) where T : View, IWrappedView, new()
        {
            return SetView(new T(), menuItem);
        }

        /// <summary>
        /// Shows <paramref name="view"/> in place of the current section and highlights the menu item
        /// that chose it.
        /// </summary>
        public async Task SetView<T>(T view, View menuItem) where T : View, IWrappedView
        {
            await Hide();
            if (_menuItem != null)
            {
                _menuItem.BackgroundColor = Color.Default;
            }
            _menuItem = menuItem;
            if (menuItem != null)
            {
                menuItem.BackgroundColor = Theme.Primary.MultiplyAlpha(0.15);
            }
            view.ParentPage = this;
            _section.Content = view;
            _current = view;
            await Show();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            await Show();
        }

        protected override async void OnDisappearing()
        {
            base.OnDisappearing();
            await Hide();
        }

        private Task Show()
        {
            if (_current == null || _isShown)
            {
                return Task.CompletedTask;
            }
            _isShown = true;
            return _current.OnAppearing();
        }

        private Task Hide()
        {
            if (_current == null || !_isShown)
            {
                return Task.CompletedTask;
            }
            _isShown = false;
            return _current.OnDisappearing();
        }
    }
}
