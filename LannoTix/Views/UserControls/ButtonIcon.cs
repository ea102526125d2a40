/*
 * Wraps an icon label and a title label in a horizontal stack inside a flat, rounded, dark-primary
 * frame. Each public property passes straight through to one of those labels, so the button stores
 * nothing of its own. A tap gesture added in the constructor raises Tapped.
 */
using System;
using LannoTix.Views.Utils;
using Mobile.Core.Views.AwesomeV5;
using Mobile.Forms.Core.Views;
using Xamarin.Forms;

namespace LannoTix.Views.UserControls
{
    /// <summary>
    /// A flat button made of an icon and a title; Tapped passes the button as sender.
    /// </summary>
    public class ButtonIcon : Frame
    {
        private readonly AwesomeLabelV5 _icon = new AwesomeLabelV5 { TextColor = Color.White, VerticalOptions = LayoutOptions.Center };
        private readonly Label _title = new Label { TextColor = Color.White, VerticalOptions = LayoutOptions.Center };

        public ButtonIcon()
        {
            HasShadow = false;
            CornerRadius = 4;
            BackgroundColor = Theme.PrimaryDark;
            Content = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 0, Children = { _icon, _title } };
            // The null-conditional invoke makes a tap do nothing while no handler is attached.
            this.AddTap(() => Tapped?.Invoke(this, EventArgs.Empty));
        }

        public event EventHandler Tapped;

        public AwesomeCharV5 Icon
        {
            // Icon, IconSize and AwesomeStyle all read and write the same _icon label, so setting
            // them in any order gives the same result.
            get => _icon.Icon;
            set => _icon.Icon = value;
        }

        public double IconSize
        {
            get => _icon.FontSize;
            set => _icon.FontSize = value;
        }

        public AwesomeStyle AwesomeStyle
        {
            get => _icon.AwesomeStyle;
            set => _icon.AwesomeStyle = value;
        }

        public string Title
        {
            get => _title.Text;
            set => _title.Text = value;
        }
    }
}
