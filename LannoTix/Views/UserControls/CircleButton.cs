using System;
using LannoTix.Views.Utils;
using Mobile.Core.Views.AwesomeV5;
using Mobile.Forms.Core.Views;
using Xamarin.Forms;

namespace LannoTix.Views.UserControls
{
    /// <summary>
    /// A round icon button. Clicked passes the button as sender; in a list row its BindingContext is
    /// the row's item.
    /// </summary>
    public class CircleButton : Frame
    {
        private readonly AwesomeLabelV5 _icon = new AwesomeLabelV5 { FontSize = 18, HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center };

        public CircleButton()
        {
            HasShadow = false;
            CornerRadius = 20;
            WidthRequest = HeightRequest = 40;
            Padding = 0;
            Content = _icon;
            this.AddTap(() => Clicked?.Invoke(this, EventArgs.Empty));
        }

        public event EventHandler Clicked;

        public AwesomeCharV5 Icon
        {
            get => _icon.Icon;
            set => _icon.Icon = value;
        }

        public AwesomeStyle AwesomeStyle
        {
            get => _icon.AwesomeStyle;
            set => _icon.AwesomeStyle = value;
        }

        /// <summary>
        /// Moves the glyph right, for icons that look off-centre in the circle.
        /// </summary>
        public double Offset
        {
            get => _icon.TranslationX;
            set => _icon.TranslationX = value;
        }

        /// <summary>
        /// Colour of the ring and of the icon.
        /// </summary>
        public Color ButtonColor
        {
            get => BorderColor;
            set => BorderColor = _icon.TextColor = value;
        }
    }
}
