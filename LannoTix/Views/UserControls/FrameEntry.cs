/*
 * Puts a CustomEntry in the shared light frame and binds its text two-way to this control's Text.
 * Callers bind only FrameEntry.Text.
 */
using LannoTix.Views.Renderers;
using LannoTix.Views.Utils;
using Xamarin.Forms;

namespace LannoTix.Views.UserControls
{
    /// <summary>
    /// A one-line entry in a light frame; Text is two-way like Entry.Text.
    /// </summary>
    public class FrameEntry : Frame
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(FrameEntry), null, BindingMode.TwoWay);

        private readonly CustomEntry _entry = new CustomEntry();

        public FrameEntry()
        {
            this.Framed(_entry);
            // CustomEntry derives from Entry, so Entry.TextProperty applies to it. With source:
            // this, the binding ignores the inherited BindingContext.
            _entry.SetBinding(Entry.TextProperty, new Binding(nameof(Text), BindingMode.TwoWay, source: this));
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public string Placeholder
        {
            get => _entry.Placeholder;
            set => _entry.Placeholder = value;
        }
    }
}
