/*
 * Puts an Editor in the shared light frame and binds the editor's text two-way to this control's
 * own Text property. A binding on FrameEditor.Text therefore reaches the editor, and typed text
 * flows back to it.
 */
using LannoTix.Views.Utils;
using Xamarin.Forms;

namespace LannoTix.Views.UserControls
{
    /// <summary>
    /// A multi-line editor in a light frame, growing with its text; Text is two-way like Editor.Text.
    /// </summary>
    public class FrameEditor : Frame
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(FrameEditor), null, BindingMode.TwoWay);

        private readonly Editor _editor = new Editor { AutoSize = EditorAutoSizeOption.TextChanges, HeightRequest = 120 };

        public FrameEditor()
        {
            this.Framed(_editor);
            // The source is the control itself, so the binding does not depend on the
            // BindingContext inherited from the page.
            _editor.SetBinding(Editor.TextProperty, new Binding(nameof(Text), BindingMode.TwoWay, source: this));
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public string Placeholder
        {
            get => _editor.Placeholder;
            set => _editor.Placeholder = value;
        }
    }
}
