/*
 * Drives NullableDatePicker through its named parts: a DatePicker and a close button that show
 * together when a date is set, and an Entry that takes their place when it is empty. Each
 * DateChanged value goes into _reported, so a test can check both the stored date and the exact
 * sequence of reports.
 */
using System;
using System.Collections.Generic;
using LannoTix.Host;
using Mobile.Forms.Core.Views;
using Mobile.Forms.Core.Views.UserControls;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xunit;

namespace LannoTix.Tests.MobileFormsCore
{
    public class NullableDatePickerTests
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so this list only holds that test's reports.
        /// </summary>
        private readonly List<DateTime?> _reported = new List<DateTime?>();

        public NullableDatePickerTests()
        {
            HostPlatform.Init();
        }

        private NullableDatePicker Create()
        {
            var picker = new NullableDatePicker();
            picker.DateChanged += (s, d) => _reported.Add(d);
            return picker;
        }

        private static void AssertShown(NullableDatePicker picker, bool dateShown)
        {
            // Shown means the picker and the close button are visible and the entry hidden. Not
            // shown means the reverse.
            Assert.Equal(dateShown, picker.FindByName<DatePicker>("DatePickerItem").IsVisible);
            Assert.Equal(dateShown, picker.FindByName<AwesomeButtonV5>("CloseButton").IsVisible);
            Assert.Equal(!dateShown, picker.FindByName<Entry>("Entry").IsVisible);
        }

        [Fact]
        public void SettingADateShowsItWithTheClearButton()
        {
            HostPlatform.Run(() =>
            {
                var picker = Create();
                picker.NullableDate = new DateTime(2024, 5, 6);
                Assert.Equal(new DateTime(2024, 5, 6), picker.FindByName<DatePicker>("DatePickerItem").Date);
                AssertShown(picker, true);
            });
        }

        [Fact]
        public void ClearButtonEmptiesTheDateAndReportsNull()
        {
            HostPlatform.Run(() =>
            {
                var picker = Create();
                picker.NullableDate = new DateTime(2024, 5, 6);
                var close = picker.FindByName<AwesomeButtonV5>("CloseButton");
                Assert.Equal("\uf00d", close.Text);
                // Cleared so that the report from setting the date is dropped, and only the
                // click's null is left to check.
                _reported.Clear();
                ((IButtonController)close).SendClicked();
                Assert.Null(picker.NullableDate);
                Assert.Equal(new DateTime?[] { null }, _reported);
                AssertShown(picker, false);
            });
        }

        [Fact]
        public void FocusingTheEmptyFieldOpensThePickerOnToday()
        {
            NullableDatePicker picker = null;
            HostPlatform.Run(() =>
            {
                picker = Create();
                var entry = picker.FindByName<Entry>("Entry");
                ((IElementController)entry).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, true);
            });
            // Focus is simulated the way a renderer sets IsFocused. Idle waits for the picker to
            // react before the results are read in a second Run.
            Assert.True(HostPlatform.Idle());
            HostPlatform.Run(() =>
            {
                Assert.Equal(DateTime.Today, picker.NullableDate?.Date);
                // Exactly one report is expected, and it equals the date the picker chose.
                Assert.Equal(new[] { picker.NullableDate }, _reported);
                AssertShown(picker, true);
            });
        }
    }
}
