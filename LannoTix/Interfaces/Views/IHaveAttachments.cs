using System.Threading.Tasks;
using Xamarin.Essentials;

namespace LannoTix.Interfaces.Views
{
    /// <summary>
    /// A view model that takes picked or captured photos.
    /// </summary>
    public interface IHaveAttachments
    {
        Task AddAttachment(FileResult photo);
    }
}
