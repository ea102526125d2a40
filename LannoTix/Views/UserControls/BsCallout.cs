/*
 * Builds a two-column grid: the colour bar sits in the auto-width column, and a stack of title,
 * text and custom content sits in the other. Title and Text share one propertyChanged callback,
 * which copies the new string into the matching label. MessageType is a plain field whose setter
 * recolours the bar and raises no change notification.
 */
using Mobile.Core.Models.Api;
using Xamarin.Forms;

namespace LannoTix.Views.UserControls
{
    /// <summary>
    /// A note box in the Bootstrap "callout" manner: a bar coloured by MessageType, then Title and
    /// Text, or BsContent for richer content. Empty texts take no room.
    /// </summary>
    public class BsCallout : ContentView
    {
        /// <summary>
        /// Both properties come from Create, which picks the label by comparing the name with
        /// nameof(Title). Any other name goes to _text.
        /// </summary>
        public static readonly BindableProperty TitleProperty = Create(nameof(Title));
        public static readonly BindableProperty TextProperty = Create(nameof(Text));

        private readonly BoxView _bar = new BoxView { WidthRequest = 5 };
        private readonly Label _title = new Label { FontSize = 18, FontAttributes = FontAttributes.Bold, IsVisible = false };
        private readonly Label _text = new Label { IsVisible = false };
        private readonly ContentView _content = new ContentView();
        private MessageType _messageType;

        public BsCallout()
        {
            Padding = 10;
            BackgroundColor = Color.White;
            var grid = new Grid { ColumnSpacing = 10, ColumnDefinitions = { new ColumnDefinition { Width = GridLength.Auto }, new ColumnDefinition() } };
            grid.Children.Add(_bar);
            grid.Children.Add(new StackLayout { Children = { _title, _text, _content } }, 1, 0);
            Content = grid;
            // Assigning here runs the setter, so the bar is painted blue before any caller sets a
            // type; the field alone would leave the bar without a colour.
            MessageType = MessageType.Info;
        }

        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public MessageType MessageType
        {
            get => _messageType;
            set
            {
                _messageType = value;
                // Info and any unlisted value fall through to the blue default.
                _bar.Color = Color.FromHex(value switch
                {
                    MessageType.Error => "#F44336",
                    MessageType.Warning => "#FF9800",
                    MessageType.Success => "#4CAF50",
                    _ => "#2196F3"
                });
            }
        }

        public View BsContent
        {
            get => _content.Content;
            set => _content.Content = value;
        }

        private static BindableProperty Create(string name)
        {
            return BindableProperty.Create(name, typeof(string), typeof(BsCallout), propertyChanged: (b, o, n) =>
            {
                // The same delegate serves both properties, so the name captured at creation
                // decides which label it updates.
                var label = name == nameof(Title) ? ((BsCallout)b)._title : ((BsCallout)b)._text;
                label.Text = (string)n;
                // A null or empty string hides the label, so the stack gives it no space.
                label.IsVisible = !string.IsNullOrEmpty((string)n);
            });
        }
    }
}
