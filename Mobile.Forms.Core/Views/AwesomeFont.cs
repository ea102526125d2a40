using Mobile.Core.Views.AwesomeV5;
using Xamarin.Forms;

namespace Mobile.Forms.Core.Views
{
    /// <summary>
    /// Icon and style of the Awesome controls: Icon writes its glyph into Text, AwesomeStyle picks
    /// the font family.
    /// </summary>
    internal static class AwesomeFont
    {
        internal static BindableProperty CreateIcon<T>(BindableProperty textProperty)
        {
            // Text is written only when Icon changes, so a control given no Icon keeps the Text it
            // is given (several glyphs in one label).
            return BindableProperty.Create("Icon", typeof(AwesomeCharV5), typeof(T), default(AwesomeCharV5),
                propertyChanged: (b, o, n) => b.SetValue(textProperty,
                    AwesomeV5.Icons.TryGetValue((AwesomeCharV5)n, out var glyph) ? glyph.ToString() : null));
        }

        /// <summary>
        /// The controls set the default style's font themselves, as the default raises no change.
        /// </summary>
        internal static BindableProperty CreateStyle<T>(BindableProperty fontFamilyProperty)
        {
            return BindableProperty.Create("AwesomeStyle", typeof(AwesomeStyle), typeof(T), AwesomeStyle.Solid,
                propertyChanged: (b, o, n) => b.SetValue(fontFamilyProperty, Family((AwesomeStyle)n)));
        }

        /// <summary>
        /// Light is a Pro style: the free fonts draw it as Regular.
        /// </summary>
        internal static string Family(AwesomeStyle style)
        {
            return style == AwesomeStyle.Solid ? "FontAwesome5Solid" : "FontAwesome5Regular";
        }
    }
}
