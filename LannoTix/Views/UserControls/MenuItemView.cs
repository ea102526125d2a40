/*
 * Lays out an icon, a text label and a badge in one padded horizontal row. Text is bindable, and
 * its callback copies each new value into the label. Icon and IsNew pass straight through to the
 * icon label and to the badge's visibility. A tap gesture raises Tapped with the row as sender.
 */
using System;
using LannoTix.Views.Utils;
using Mobile.Core.Views.AwesomeV5;
using Mobile.Forms.Core.Views;
using Xamarin.Forms;

namespace LannoTix.Views.UserControls
{
    /// <summary>
    /// A settings menu row: icon, text and a "Nouveau" badge while IsNew. Tapped passes the row as
    /// sender (SplitView highlights it).
    /// </summary>
    public class MenuItemView : ContentView
    {
        /// <summary>
        /// With no default value the label stays empty until Text is set, and the callback only
        /// runs when the value changes.
        /// </summary>
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(MenuItemView),
            propertyChanged: (b, o, n) => ((MenuItemView)b)._text.Text = (string)n);

        private readonly AwesomeLabelV5 _icon = new AwesomeLabelV5
        {
            FontSize = 22, WidthRequest = 36, HorizontalTextAlignment = TextAlignment.Center, TextColor = Theme.Primary, VerticalOptions = LayoutOptions.Center
        };
        private readonly Label _text = new Label { FontSize = 18, TextColor = Theme.PrimaryText, VerticalOptions = LayoutOptions.Center };
        /// <summary>
        /// Badge creates the label hidden, so IsNew reads false until it is set. EndAndExpand
        /// pushes the badge to the row's right edge.
        /// </summary>
        private readonly Label _new = ViewHelper.Badge("Nouveau", Theme.Accent, LayoutOptions.EndAndExpand);

        public MenuItemView()
        {
            Padding = new Thickness(20, 14);
            Content = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 12, Children = { _icon, _text, _new } };
            this.AddTap(() => Tapped?.Invoke(this, EventArgs.Empty));
        }

        public event EventHandler Tapped;

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public AwesomeCharV5 Icon
        {
            get => _icon.Icon;
            set => _icon.Icon = value;
        }

        public bool IsNew
        {
            get => _new.IsVisible;
            set => _new.IsVisible = value;
        }
    }
}
