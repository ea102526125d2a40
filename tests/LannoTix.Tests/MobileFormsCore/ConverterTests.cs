/*
 * Runs each value converter on one table row (converter, value, parameter, expected) with the
 * invariant culture. The French day and month names in the expected values are therefore expected
 * not to depend on that culture argument. A separate test checks which text and font family
 * AwesomeLabelV5 ends up with, with an icon set and with plain text.
 */
using System;
using System.Globalization;
using System.Linq;
using LannoTix.Host;
using Mobile.Core.Views.AwesomeV5;
using Mobile.Forms.Core.Converters;
using Mobile.Forms.Core.Views;
using Xamarin.Forms;
using Xunit;

namespace LannoTix.Tests.MobileFormsCore
{
    public class ConverterTests
    {
        /// <summary>
        /// An afternoon time with seconds, so the formats that drop seconds show it.
        /// </summary>
        private static readonly DateTime Monday = new DateTime(2024, 5, 6, 14, 30, 5);

        /// <summary>
        /// Rebuilt on each access. Notable rows: whitespace counts as empty, a null date gives
        /// null, an int 125 reads as seconds (2:05), and a TimeSpan of 75 minutes gives 1:15:00.
        /// </summary>
        public static TheoryData<IValueConverter, object, object, object> Cases => new TheoryData<IValueConverter, object, object, object>
        {
            { new InverseBoolConverter(), true, null, false },
            { new EmptyStringToCollapseConverter(), " ", null, false },
            { new EmptyListToVisibleConverter(), null, null, true },
            { new EmptyListToCollapseConverter(), new[] { 1 }, null, true },
            { new ListCountConverter(), Enumerable.Range(0, 3), null, 3 },
            { new NullToVisibleConverter(), null, null, true },
            { new NullToCollapseConverter(), null, null, false },
            { new BoolToStringConverter(), true, null, "Oui" },
            { new InverseBoolToStringConverter(), true, null, "Non" },
            { new ShortDateConverter(), Monday, null, "06/05/2024" },
            { new LongDateUpperConverter(), Monday, null, "Lundi 6 mai" },
            { new DateFormatUpperConverter(), Monday, "dddd d MMMM à H:mm", "Lundi 6 mai à 14:30" },
            { new DateFormatUpperConverter(), null, "dddd", null },
            { new DurationConverter(), 125, null, "2:05" },
            { new DurationConverter(), TimeSpan.FromMinutes(75), null, "1:15:00" },
            { new HexToColorConverter(), "#FF0000", null, Color.Red },
            { new HeightToHalfTopThicknessConverter(), 40d, null, new Thickness(0, 20, 0, 0) }
        };

        [Theory]
        [MemberData(nameof(Cases))]
        public void ConvertsWhatItsBindingFeedsIt(IValueConverter converter, object value, object parameter, object expected)
        {
            // Every row passes object as the target type, so the converters cannot rely on it.
            Assert.Equal(expected, converter.Convert(value, typeof(object), parameter, CultureInfo.InvariantCulture));
        }

        [Fact]
        public void IconWritesItsGlyphAndStyleItsFontWhileAnIconlessLabelKeepsItsText()
        {
            // The labels are bindable objects, so they are created and checked inside
            // HostPlatform.Run after Init.
            HostPlatform.Init();
            HostPlatform.Run(() =>
            {
                // The Light style is expected to choose the regular family. A label given only
                // Text, with no Icon, keeps that text and gets the solid family.
                var icon = new AwesomeLabelV5 { AwesomeStyle = AwesomeStyle.Light, Icon = AwesomeCharV5.Bell };
                Assert.Equal("\uf0f3", icon.Text);
                Assert.Equal("FontAwesome5Regular", icon.FontFamily);
                var glyphs = new AwesomeLabelV5 { Text = "\uf784\uf015" };
                Assert.Equal("\uf784\uf015", glyphs.Text);
                Assert.Equal("FontAwesome5Solid", glyphs.FontFamily);
            });
        }
    }
}
