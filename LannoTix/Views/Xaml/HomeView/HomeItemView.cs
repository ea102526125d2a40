/*
 * Builds a home tile in code as a two-row grid. The large icon, the small offset second icon and
 * both badges are stacked in the first row, and the caption sits in the auto-sized second row.
 * Count is the one bindable property, and its change callback refreshes the red badge. The other
 * properties write straight through to the child labels. A tap anywhere on the tile raises Tapped
 * with the tile itself as sender.
 */
using System;
using LannoTix.Views.UserControls;
using LannoTix.Views.Utils;
using Mobile.Core.Views.AwesomeV5;
using Mobile.Forms.Core.Views;
using Xamarin.Forms;

namespace LannoTix.Views.Xaml.HomeView
{
    /// <summary>
    /// A home tile: icon (with an optional second icon over it), caption, a count badge while Count is
    /// above 0 and a "Nouveau" badge while IsNew. Tapped passes the tile as sender; handlers animate it.
    /// </summary>
    public class HomeItemView : ContentView
    {
        /// <summary>
        /// The callback runs only when the value changes, so the default 0 never triggers it. Until
        /// Count first takes another value, the count badge stays as ViewHelper.Badge built it.
        /// </summary>
        public static readonly BindableProperty CountProperty = BindableProperty.Create(nameof(Count), typeof(int), typeof(HomeItemView), 0,
            propertyChanged: (b, o, n) => ((HomeItemView)b).ShowCount((int)n));

        private readonly AwesomeLabelV5 _icon = new AwesomeLabelV5 { FontSize = 40, HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center };
        /// <summary>
        /// Offset 24 right and 18 down from the centre, so it sits over the lower right of the main
        /// icon. It stays hidden until Icon2 is set.
        /// </summary>
        private readonly AwesomeLabelV5 _icon2 = new AwesomeLabelV5
        {
            FontSize = 20, IsVisible = false, HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center, TranslationX = 24, TranslationY = 18
        };
        private readonly Label _text = new Label { HorizontalTextAlignment = TextAlignment.Center, Margin = new Thickness(4, 0, 4, 8) };
        private readonly Label _count = ViewHelper.Badge(null, Color.FromHex("#E53935"), LayoutOptions.End);
        private readonly Label _new = ViewHelper.Badge("Nouveau", Theme.Accent, LayoutOptions.Start);

        public HomeItemView()
        {
            // Row 0 is star-sized, so the icons take whatever height the auto-sized caption row
            // leaves.
            var grid = new Grid { RowDefinitions = { new RowDefinition(), new RowDefinition { Height = GridLength.Auto } } };
            grid.Children.Add(_icon);
            grid.Children.Add(_icon2);
            grid.Children.Add(_text, 0, 1);
            // Added after the icons, so both badges draw over them in row 0. The layout options
            // given to Badge put the count at the end and the new badge at the start.
            grid.Children.Add(_count);
            grid.Children.Add(_new);
            Content = grid;
            // Goes through the TextColor setter, so the caption and both icons start white.
            TextColor = Color.White;
            this.AddTap(() => Tapped?.Invoke(this, EventArgs.Empty));
        }

        public event EventHandler Tapped;

        public string Text
        {
            get => _text.Text;
            set => _text.Text = value;
        }

        public Color TextColor
        {
            get => _text.TextColor;
            // One assignment colours the caption and both icons; the badges keep their own
            // colours.
            set => _text.TextColor = _icon.TextColor = _icon2.TextColor = value;
        }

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

        public AwesomeCharV5 Icon2
        {
            get => _icon2.Icon;
            // Setting any value, even the same one, makes the second icon visible, and nothing
            // here hides it again.
            set
            {
                _icon2.Icon = value;
                _icon2.IsVisible = true;
            }
        }

        public double FontSize2
        {
            get => _icon2.FontSize;
            set => _icon2.FontSize = value;
        }

        public int Count
        {
            get => (int)GetValue(CountProperty);
            set => SetValue(CountProperty, value);
        }

        public bool IsNew
        {
            get => _new.IsVisible;
            set => _new.IsVisible = value;
        }

        /// <summary>
        /// Example: 3 shows "3" and the badge appears. A value of 0 or below hides the badge,
        /// though its text is still updated.
        /// </summary>
        private void ShowCount(int count)
        {
            _count.Text = count.ToString();
            _count.IsVisible = count > 0;
        }
    }
}
