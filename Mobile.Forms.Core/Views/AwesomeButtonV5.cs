/*
 * A Button whose text is an icon glyph. Setting Icon writes the glyph into Text, and AwesomeStyle
 * picks the font family, both through the shared AwesomeFont properties.
 */
using Mobile.Core.Views.AwesomeV5;
using Xamarin.Forms;

namespace Mobile.Forms.Core.Views
{
    public class AwesomeButtonV5 : Button
    {
        public static readonly BindableProperty IconProperty = AwesomeFont.CreateIcon<AwesomeButtonV5>(TextProperty);
        public static readonly BindableProperty AwesomeStyleProperty = AwesomeFont.CreateStyle<AwesomeButtonV5>(FontFamilyProperty);

        public AwesomeButtonV5()
        {
            // Without this line, the glyph would use the default font until AwesomeStyle changed
            // to a style other than Solid.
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
