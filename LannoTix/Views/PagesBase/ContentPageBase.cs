using Xamarin.Forms;

namespace LannoTix.Views.PagesBase
{
    /// <summary>
    /// Base of the pages that host wrapped views (IWrappedView.ParentPage) and of XAML pages sharing
    /// its helpers. Otherwise a plain ContentPage, so ControlTemplate="{StaticResource TemplateBase}"
    /// works on it as on any page.
    /// </summary>
    public class ContentPageBase : ContentPage
    {
        /// <summary>
        /// A page shown modally in a NavigationPage has no back button: this toolbar item closes it.
        /// </summary>
        protected void AddPopModalToolbarItem()
        {
            ToolbarItems.Add(new ToolbarItem("Fermer", null, async () => await Navigation.PopModalAsync()));
        }
    }
}
