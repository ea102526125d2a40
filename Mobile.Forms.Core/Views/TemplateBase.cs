using Mobile.Forms.Core.Converters;
using Xamarin.Forms;

namespace Mobile.Forms.Core.Views
{
    /// <summary>
    /// Frame of the main pages: the page content, with the view model's message above it and the
    /// busy overlay on top of it. Pages whose context has neither keep both hidden.
    /// </summary>
    public class TemplateBase : ControlTemplate
    {
        public TemplateBase() : base(CreateRoot)
        {
        }

        private static object CreateRoot()
        {
            var message = new Label { Padding = 10, TextColor = Color.White, BackgroundColor = Color.FromHex("#F57C00") };
            message.SetBinding(Label.TextProperty, "MessageBox.Message");
            message.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("MessageBox.Message", converter: new EmptyStringToCollapseConverter()) { FallbackValue = false });
            var busy = new Frame { Content = new ActivityIndicator { IsRunning = true, Color = Color.White } };
            busy.SetDynamicResource(VisualElement.StyleProperty, "WorkInProgressFrame");
            busy.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsRunning") { FallbackValue = false });
            var root = new Grid { RowSpacing = 0, RowDefinitions = { new RowDefinition { Height = GridLength.Auto }, new RowDefinition() } };
            // The page's context set after the template is applied reaches the template only through this.
            root.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: RelativeBindingSource.TemplatedParent));
            root.Children.Add(message);
            // The page's content keeps the page as parent, so a context set before the template is
            // applied is handed to it here.
            var presenter = new ContentPresenter();
            presenter.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == ContentPresenter.ContentProperty.PropertyName && presenter.Content != null)
                {
                    BindableObject.SetInheritedBindingContext(presenter.Content, presenter.BindingContext);
                }
            };
            root.Children.Add(presenter, 0, 1);
            root.Children.Add(busy, 0, 1);
            return root;
        }
    }
}
