using System.Collections.Generic;
using System.Linq;
using LannoTix.Views.Utils;
using Mobile.Core.Views.AwesomeV5;
using Mobile.Forms.Core.Views;
using Xamarin.Forms;

namespace LannoTix.Views.UserControls
{
    /// <summary>
    /// The icons a note can carry, each tapped on or off. Icons holds the chosen icons' numbers
    /// (AwesomeCharV5 values, as IntToIcon reads them) and is two-way. A StackLayout, so the
    /// FormSection style applies to it.
    /// </summary>
    public class IconsSelectorView : StackLayout
    {
        public static readonly BindableProperty IconsProperty = BindableProperty.Create(nameof(Icons), typeof(IEnumerable<int>), typeof(IconsSelectorView), null,
            BindingMode.TwoWay, propertyChanged: (b, o, n) => ((IconsSelectorView)b).Paint());

        private static readonly AwesomeCharV5[] Choices =
        {
            AwesomeCharV5.Star, AwesomeCharV5.Flag, AwesomeCharV5.Bell, AwesomeCharV5.Phone,
            AwesomeCharV5.Envelope, AwesomeCharV5.Home, AwesomeCharV5.Hospital, AwesomeCharV5.Paperclip
        };

        public IconsSelectorView()
        {
            Orientation = StackOrientation.Horizontal;
            Spacing = 14;
            foreach (var icon in Choices)
            {
                var label = new AwesomeLabelV5 { Icon = icon, FontSize = 24 };
                // A new list, not an edit of the old one, so the two-way binding passes it back.
                label.AddTap(() => Icons = IsChosen(icon)
                    ? Icons.Where(x => x != (int)icon).ToList()
                    : (Icons ?? Enumerable.Empty<int>()).Concat(new[] { (int)icon }).ToList());
                Children.Add(label);
            }
            Paint();
        }

        public IEnumerable<int> Icons
        {
            get => (IEnumerable<int>)GetValue(IconsProperty);
            set => SetValue(IconsProperty, value);
        }

        private bool IsChosen(AwesomeCharV5 icon)
        {
            return Icons?.Contains((int)icon) == true;
        }

        private void Paint()
        {
            foreach (AwesomeLabelV5 label in Children)
            {
                label.TextColor = IsChosen(label.Icon) ? Theme.Primary : Theme.DividerColor;
            }
        }
    }
}
