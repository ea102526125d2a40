/*
 * Shows a list of video articles whose view model is taken from the XAML binding context and
 * initialized each time the page appears; tapping an article opens a player page, but only while
 * the device is online.
 */
using System;
using Mobile.Forms.Core.ViewModels;
using LannoTix.Extensions;
using LannoTix.Models.Api;
using LannoTix.ViewModels.Tutorials;
using Newtonsoft.Json;
using Plugin.Connectivity;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LannoTix.Views.Xaml.Videos
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VideoListView : ContentPage
    {
        private readonly VideoListViewModel _videoListViewModel;

        public VideoListView()
        {
            InitializeComponent();
            // Must follow InitializeComponent, which sets the BindingContext; the cast throws if
            // it is not a VideoListViewModel.
            _videoListViewModel = (VideoListViewModel) BindingContext;
        }

        /// <summary>
        /// creation de la liste des videos
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Runs on every appearance, including when returning from the player.
            await _videoListViewModel.Initialize(false);
        }

        private async void ListView_OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            var article = e.Item as DocumentationArticleApi;
            // Tapped items of any other type are ignored.
            if (article == null)
                return;

            if (!CrossConnectivity.Current.IsConnected)
            {
                await DisplayAlert("Hors ligne", "Merci de bien vouloir vous connecter à internet pour visualiser la vidéo.", "Ok");
                return;
            }
            // Passes the article's URL and title to the player page.
            await Navigation.PushAsync(new PlayerView(article.Url, article.Title));
        }
    }
}
