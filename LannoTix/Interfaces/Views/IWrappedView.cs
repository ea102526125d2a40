using System.Threading.Tasks;
using LannoTix.Views.PagesBase;

namespace LannoTix.Interfaces.Views
{
    /// <summary>
    /// A section shown inside a host page, which passes on its title and its appearing and
    /// disappearing.
    /// </summary>
    public interface IWrappedView
    {
        string Title { get; }

        ContentPageBase ParentPage { get; set; }

        Task OnAppearing();

        Task OnDisappearing();
    }
}
