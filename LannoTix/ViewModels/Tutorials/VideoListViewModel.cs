using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using LannoTix.Interfaces.WebServices;
using LannoTix.Models.Api;
using Mobile.Core.Helpers;
using Mobile.Forms.Core.ViewModels;
using Xamarin.Forms;

namespace LannoTix.ViewModels.Tutorials {
    public class VideoListViewModel : ViewModelBase {
        private List<Grouping<string, DocumentationArticleApi>> _groupedVideo;

        public VideoListViewModel() {
            RefreshCommand = new Command(async () => await Initialize(true));
        }

        /// <summary>
        /// The videos by category, in the server's order.
        /// </summary>
        public List<Grouping<string, DocumentationArticleApi>> GroupedVideo {
            get => _groupedVideo;
            set => Set(ref _groupedVideo, value);
        }

        public ICommand RefreshCommand { get; }

        /// <summary>
        /// Loads the list once; force loads it again (pull to refresh).
        /// </summary>
        public async Task Initialize(bool force) {
            if (IsRefreshing || (GroupedVideo != null && !force)) {
                return;
            }

            IsRefreshing = true;
            var service = MobileUnity.Resolve<IDocumentationWebService>();
            var videos = await service.Videos();
            // Unreachable server: the list keeps what it showed.
            if (service.IsSuccess) {
                GroupedVideo = videos.GroupBy(x => x.Category).Select(x => new Grouping<string, DocumentationArticleApi>(x.Key, x)).ToList();
            }

            IsRefreshing = false;
        }
    }
}
