using Xamarin.Forms;

namespace LannoTix.Views.Xaml.Videos
{
    /// <summary>
    /// Plays a tutorial video: the web page of its url.
    /// </summary>
    public class PlayerView : ContentPage
    {
        public PlayerView(string url, string title)
        {
            Title = title;
            Content = new WebView { Source = url };
        }
    }
}
