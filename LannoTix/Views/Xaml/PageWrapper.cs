using System;
using LannoTix.Interfaces.Views;
using LannoTix.Views.PagesBase;
using Xamarin.Forms;

namespace LannoTix.Views.Xaml
{
    /// <summary>
    /// Shows one wrapped view as a page: its title, this page as its ParentPage (for alerts), and the
    /// page's appearing/disappearing passed on, since the views load and save their settings there.
    /// </summary>
    public class PageWrapper<T> : ContentPageBase where T : View, IWrappedView
    {
        private readonly T _view;

        /// <summary>
        /// No new() constraint: views built only with arguments come through the other constructor.
        /// </summary>
        public PageWrapper() : this(Activator.CreateInstance<T>())
        {
        }

        public PageWrapper(T view)
        {
            _view = view;
            Title = view.Title;
            view.ParentPage = this;
            Content = view;
            // The view keeps the view model its XAML set (a set context is not inherited over); the
            // page gets the same one so its template and the push handler, which look at pages, see it.
            BindingContext = view.BindingContext;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            await _view.OnAppearing();
        }

        protected override async void OnDisappearing()
        {
            base.OnDisappearing();
            await _view.OnDisappearing();
        }
    }
}
