/*
 * Checks three view converters: notification types become icon glyphs, byte counts become French
 * size text, and session counts become material colors.
 */
using System.Globalization;
using LannoTix.Converters;
using LannoTix.Helpers;
using LannoTix.Models.Enums;
using Mobile.Core.Views.AwesomeV5;
using Mobile.Core.Views.Materials;
using Xamarin.Forms;
using Xunit;

namespace LannoTix.Tests.ViewParts
{
    public class ConvertersTests
    {
        /// <summary>
        /// Passes typeof(object) as the target type, no parameter and the invariant culture, so
        /// every test converts with the same culture on any machine.
        /// </summary>
        private static object Convert(IValueConverter converter, object value) =>
            converter.Convert(value, typeof(object), null, CultureInfo.InvariantCulture);

        [Theory]
        [InlineData(NotificationType.NewAppointment, AwesomeCharV5.CalendarPlus)]
        [InlineData(NotificationType.AppointmentCancelled, AwesomeCharV5.Ban)]
        [InlineData(NotificationType.Message, AwesomeCharV5.Comments)]
        public void NotificationIconIsTheGlyphOfItsType(NotificationType type, AwesomeCharV5 expected)
        {
            Assert.Equal(expected, Convert(new NotificationIconConverter(), type));
        }

        [Theory]
        [InlineData(500L, "500 o")]
        [InlineData(1536L, "1,5 Ko")]
        [InlineData(5L * 1024 * 1024, "5 Mo")]
        public void SizeIsWrittenInFrenchUnits(long bytes, string expected)
        {
            Assert.Equal(expected, Convert(new SizeToStringConverter(), bytes));
        }

        [Theory]
        [InlineData(0, MaterialColorEnum.Green500)]
        [InlineData(3, MaterialColorEnum.Red500)]
        public void SessionsLeftToBillShowInRed(int count, MaterialColorEnum expected)
        {
            // The expected enum is turned into a color with EnumToColor, because the converter's
            // result is compared as a color.
            Assert.Equal(expected.EnumToColor(), Convert(new CountToColorConverter(), count));
        }
    }
}
