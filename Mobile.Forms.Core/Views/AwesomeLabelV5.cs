/*
 * A Label that shows an icon glyph. Icon fills Text and AwesomeStyle sets FontFamily through the
 * shared AwesomeFont properties, so Text can also be set directly to several glyphs.
 */
using Mobile.Core.Views.AwesomeV5;
using Xamarin.Forms;

namespace Mobile.Forms.Core.Views
{
    public class AwesomeLabelV5 : Label
    {
        public static readonly BindableProperty IconProperty = AwesomeFont.CreateIcon<AwesomeLabelV5>(TextProperty);
        public static readonly BindableProperty AwesomeStyleProperty = AwesomeFont.CreateStyle<AwesomeLabelV5>(FontFamilyProperty);

        public AwesomeLabelV5()
        {
            // Setting AwesomeStyle to Solid later is no change, so only this line gives a default
            // label the solid font.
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
