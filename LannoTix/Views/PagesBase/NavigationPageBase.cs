using Xamarin.Forms;

namespace LannoTix.Views.PagesBase
{
    /// <summary>
    /// The navigation page of the app's modal flows (HomeView shows the notification prompt in one).
    /// </summary>
    public class NavigationPageBase : NavigationPage
    {
        public NavigationPageBase(Page root) : base(root)
        {
        }
    }
}
