/*
 * A Span, one formatted run inside a label, whose Icon writes a glyph into its Text and whose
 * AwesomeStyle sets its FontFamily, so icons can sit among plain runs.
 */
using Mobile.Core.Views.AwesomeV5;
using Xamarin.Forms;

namespace Mobile.Forms.Core.Views
{
    public class AwesomeSpanV5 : Span
    {
        public static readonly BindableProperty IconProperty = AwesomeFont.CreateIcon<AwesomeSpanV5>(TextProperty);
        public static readonly BindableProperty AwesomeStyleProperty = AwesomeFont.CreateStyle<AwesomeSpanV5>(FontFamilyProperty);

        public AwesomeSpanV5()
        {
            // The font family set here belongs to this span alone, so the icon run stays in the
            // solid font while sibling runs keep theirs.
            FontFamily = AwesomeFont.Family(AwesomeStyle.Solid);
        }

        public AwesomeCharV5 Icon
        {
            get => (AwesomeCharV5)GetValue(IconProperty);
            set => SetValue(IconProperty, value);
        }

        public AwesomeStyle AwesomeStyle
        {
            get => (AwesomeStyle)GetValue(AwesomeStyleProperty);
            set => SetValue(AwesomeStyleProperty, value);
        }
    }
}
