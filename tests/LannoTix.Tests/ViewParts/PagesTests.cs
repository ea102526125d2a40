using System.Threading.Tasks;
using LannoTix.Host;
using LannoTix.Interfaces.Views;
using LannoTix.Views.PagesBase;
using LannoTix.Views.WPF;
using LannoTix.Views.Xaml;
using Xamarin.Forms;
using Xunit;

namespace LannoTix.Tests.ViewParts
{
    public class PagesTests
    {
        public class Section : ContentView, IWrappedView
        {
            public int Appeared { get; private set; }

            public int Disappeared { get; private set; }

            public string Title => "Section";

            public ContentPageBase ParentPage { get; set; }

            public Task OnAppearing()
            {
                Appeared++;
                return Task.CompletedTask;
            }

            public Task OnDisappearing()
            {
                Disappeared++;
                return Task.CompletedTask;
            }
        }

        public PagesTests()
        {
            HostPlatform.Init();
        }

        [Fact]
        public void WrapperPassesItsAppearingAndDisappearingToTheViewAndKeepsItsViewModel()
        {
            var viewModel = new object();
            var view = new Section { BindingContext = viewModel };
            HostPlatform.Run(() =>
            {
                var page = new PageWrapper<Section>(view);
                page.SendAppearing();
                page.SendDisappearing();
                Assert.Same(page, view.ParentPage);
                Assert.Equal("Section", page.Title);
            });
            Assert.Equal((1, 1), (view.Appeared, view.Disappeared));
            Assert.Same(viewModel, view.BindingContext);
        }

        [Fact]
        public void SplitViewSwitchesSectionsAndPassesItsOwnLifecycleToTheCurrentOne()
        {
            var (first, second) = (new Section(), new Section());
            var (firstItem, secondItem) = (new ContentView(), new ContentView());
            HostPlatform.Run(async () =>
            {
                var page = new SplitView();
                await page.SetView(first, firstItem);
                // A page choosing its first section in OnAppearing then calls the base: no second appearing.
                page.SendAppearing();
                Assert.Equal((1, 0), (first.Appeared, first.Disappeared));
                Assert.Same(page, first.ParentPage);
                Assert.NotEqual(Color.Default, firstItem.BackgroundColor);

                await page.SetView(second, secondItem);
                Assert.Equal((1, 1), (first.Appeared, first.Disappeared));
                Assert.Equal(Color.Default, firstItem.BackgroundColor);
                Assert.NotEqual(Color.Default, secondItem.BackgroundColor);

                page.SendDisappearing();
                page.SendAppearing();
                Assert.Equal((2, 1), (second.Appeared, second.Disappeared));
            });
        }
    }
}
