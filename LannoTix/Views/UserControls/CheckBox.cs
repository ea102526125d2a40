using System;
using LannoTix.Views.Utils;
using Mobile.Core.Views.AwesomeV5;
using Mobile.Forms.Core.Views;
using Xamarin.Forms;

namespace LannoTix.Views.UserControls
{
    /// <summary>
    /// A tick box; IsToggled is two-way like Switch.IsToggled. Toggled is raised only when the user
    /// taps: pages set IsToggled from their settings on appearing, and that must not run the tap
    /// handler (AgendaParametersView would open its warning again).
    /// </summary>
    public class CheckBox : ContentView
    {
        public static readonly BindableProperty IsToggledProperty = BindableProperty.Create(nameof(IsToggled), typeof(bool), typeof(CheckBox), false,
            BindingMode.TwoWay, propertyChanged: (b, o, n) => ((CheckBox)b)._box.Text = Glyph((bool)n));

        private readonly AwesomeLabelV5 _box = new AwesomeLabelV5
        {
            AwesomeStyle = AwesomeStyle.Regular, Text = Glyph(false), FontSize = 24, TextColor = Theme.Primary, VerticalOptions = LayoutOptions.Center
        };

        public CheckBox() : this(null)
        {
        }

        /// <param name="label">Shown beside the box; a tap on it toggles too.</param>
        protected CheckBox(View label)
        {
            Content = label == null ? (View)_box : new StackLayout { Orientation = StackOrientation.Horizontal, Children = { _box, label } };
            this.AddTap(() =>
            {
                IsToggled = !IsToggled;
                Toggled?.Invoke(this, new ToggledEventArgs(IsToggled));
            });
        }

        public event EventHandler<ToggledEventArgs> Toggled;

        public bool IsToggled
        {
            get => (bool)GetValue(IsToggledProperty);
            set => SetValue(IsToggledProperty, value);
        }

        /// <summary>
        /// Font Awesome's check-square and square glyphs (Regular style).
        /// </summary>
        private static string Glyph(bool isToggled)
        {
            return isToggled ? "\uf14a" : "\uf0c8";
        }
    }
}
