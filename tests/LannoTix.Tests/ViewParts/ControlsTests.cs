/*
 * Checks that both checkbox controls raise Toggled only on a user tap, while the tick still flows
 * back to a bound property.
 */
using System.Collections.Generic;
using LannoTix.Host;
using LannoTix.Views.UserControls;
using Xamarin.Forms;
using Xunit;
using CheckBox = LannoTix.Views.UserControls.CheckBox;

namespace LannoTix.Tests.ViewParts
{
    public class ControlsTests
    {
        public class Settings
        {
            public bool SyncOffice { get; set; }
        }

        public ControlsTests()
        {
            HostPlatform.Init();
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void CheckBoxRaisesToggledOnlyOnATapAndPassesTheTickToItsBinding(bool withLabel)
        {
            var settings = new Settings();
            var toggles = new List<bool>();
            HostPlatform.Run(() =>
            {
                // The same steps run for the plain CheckBox and for CheckBoxLabel, on the host UI
                // thread.
                var box = withLabel ? new CheckBoxLabel { Text = "Synchroniser" } : new CheckBox();
                box.SetBinding(CheckBox.IsToggledProperty, nameof(Settings.SyncOffice));
                box.BindingContext = settings;
                box.Toggled += (s, e) => toggles.Add(e.Value);

                ((TapGestureRecognizer)box.GestureRecognizers[0]).SendTapped(box);
                Assert.True(settings.SyncOffice);

                // Setting IsToggled in code raises no Toggled event, so only the tap's true is
                // recorded.
                box.IsToggled = false;
                Assert.Equal(new[] { true }, toggles);
            });
        }
    }
}
