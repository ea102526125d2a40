using System.Globalization;
using LannoTix.Converters;
using LannoTix.Helpers;
using LannoTix.Models;
using LannoTix.Models.Db;
using LannoTix.Models.Enums;
using Mobile.Core.Views.AwesomeV5;
using Mobile.Core.Views.Materials;
using Xamarin.Forms;
using Xunit;

namespace LannoTix.Tests.ViewParts
{
    public class ConvertersTests
    {
        private static object Convert(IValueConverter converter, object value) =>
            converter.Convert(value, typeof(object), null, CultureInfo.InvariantCulture);

        /// <summary>
        /// The time-only cell binds the Status, the full-date cell the whole appointment.
        /// </summary>
        [Theory]
        [InlineData(AppointmentStatus.Free, false, MaterialColorEnum.Grey500)]
        [InlineData(AppointmentStatus.ToBeCancelled, false, MaterialColorEnum.Orange500)]
        [InlineData(AppointmentStatus.InWaitingRoow, true, MaterialColorEnum.Green500)]
        [InlineData(AppointmentStatus.Absent, true, MaterialColorEnum.Red500)]
        public void StatusColourFollowsTheAgendaLegend(AppointmentStatus status, bool wholeAppointment, MaterialColorEnum expected)
        {
            var value = wholeAppointment ? new Appointment { Status = status } : (object)status;
            Assert.Equal(expected.EnumToColor(), Convert(new AppointmentStatusColorConverter(), value));
        }

        [Theory]
        [InlineData(AppointmentStatus.Confirmed, false)]
        [InlineData(AppointmentStatus.Present, true)]
        [InlineData(AppointmentStatus.ToBeConfirmed, true)]
        public void OnlyConfirmedHidesTheStatus(AppointmentStatus status, bool shown)
        {
            Assert.Equal(shown, Convert(new ConfirmedToCollapseConverter(), status));
        }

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
            Assert.Equal(expected.EnumToColor(), Convert(new CountToColorConverter(), count));
        }
    }
}
