/*
 * Applies TemplateBase as a page ControlTemplate. Its root Grid is expected to hold the page
 * content in a ContentPresenter at child 1, with children 0 and 2 visible only when the binding
 * context has the message and busy properties. It also checks that a context set before the
 * template still reaches the body.
 */
using LannoTix.Host;
using Mobile.Forms.Core.Views;
using Xamarin.Forms;
using Xunit;

namespace LannoTix.Tests.MobileFormsCore
{
    public class TemplateBaseTests
    {
        /// <summary>
        /// Exposes itself through MessageBox, so a binding path that goes through MessageBox lands
        /// back on this same object.
        /// </summary>
        public class Context
        {
            public Context MessageBox => this;

            public string Message { get; set; }

            public bool IsRunning { get; set; }
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void ShowsThePageBodyAndOnlyTheMessageAndBusyStateItsContextHas(bool hasState)
        {
            HostPlatform.Init();
            HostPlatform.Run(() =>
            {
                var body = new Label();
                var page = new ContentPage { ControlTemplate = new TemplateBase(), Content = body };
                // A plain object has none of these properties, and both state children are then
                // expected to stay hidden.
                page.BindingContext = hasState ? new Context { Message = "Envoi impossible", IsRunning = true } : new object();
                // The template's root Grid is the page's first logical child.
                var root = (Grid)((IElementController)page).LogicalChildren[0];
                Assert.Same(body, ((ContentPresenter)root.Children[1]).Content);
                Assert.Equal(hasState, root.Children[0].IsVisible);
                Assert.Equal(hasState, root.Children[2].IsVisible);
            });
        }

        [Fact]
        public void HandsAContextSetBeforeTheTemplateToTheBody()
        {
            HostPlatform.Init();
            HostPlatform.Run(() =>
            {
                var body = new Label();
                body.SetBinding(Label.TextProperty, "Message");
                var page = new ContentPage { Content = body, BindingContext = new Context { Message = "Bonjour" } };
                // The template is applied after the context is set, yet the body's Message binding
                // must still resolve.
                page.ControlTemplate = new TemplateBase();
                Assert.Equal("Bonjour", body.Text);
            });
        }
    }
}
