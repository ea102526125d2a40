/*
 * Records each value a Xamarin.Forms property takes while the extension animations run on the host
 * platform, then checks the extremes and the final value. xUnit builds a new instance for each
 * test, so HostPlatform.Init in the constructor runs before every test.
 */
using System.Collections.Generic;
using System.Linq;
using LannoTix.Host;
using Mobile.Forms.Core.Views.Utils;
using Xamarin.Forms;
using Xunit;

namespace LannoTix.Tests.MobileFormsCore
{
    public class AnimationHelperTests
    {
        public AnimationHelperTests()
        {
            HostPlatform.Init();
        }

        /// <summary>
        /// Reads the property by reflection on each matching PropertyChanged. It has to be hooked
        /// before the animation runs, because the list fills only during HostPlatform.Run.
        /// </summary>
        private static List<double> Record(VisualElement view, string property)
        {
            var values = new List<double>();
            view.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == property)
                    values.Add((double)view.GetType().GetProperty(property).GetValue(view));
            };
            return values;
        }

        [Fact]
        public void TapShrinksTheButtonThenGivesBackItsSize()
        {
            var button = new Button();
            var scales = Record(button, nameof(Button.Scale));
            HostPlatform.Run(() => button.TapButtonAnimation());
            // Compared to two decimals, because animation steps need not land exactly on the
            // smallest scale.
            Assert.Equal(0.8, scales.Min(), 2);
            Assert.Equal(1, scales.Last());
        }

        [Fact]
        public void ShakeSwingsBothWaysAndSettlesStraight()
        {
            var label = new Label();
            var angles = Record(label, nameof(Label.Rotation));
            HostPlatform.Run(() => label.Shake());
            // One decimal of tolerance on each swing extreme, and the last value must be exactly
            // 0.
            Assert.Equal(-20, angles.Min(), 1);
            Assert.Equal(20, angles.Max(), 1);
            Assert.Equal(0, angles.Last());
        }

        [Fact]
        public void ColorToPassesThroughTheBlendAndEndsOnTheTarget()
        {
            var colors = new List<Color>();
            // ColorTo passes each blended colour to colors.Add. A false result means the animation
            // ran to its end without being cancelled.
            var cancelled = HostPlatform.Run(() => new BoxView().ColorTo(Color.Black, Color.White, colors.Add, 100));
            Assert.False(cancelled);
            Assert.Equal(Color.White, colors.Last());
            // Every blend between black and white has equal red and blue, so a red value strictly
            // between 0.1 and 0.9 proves an intermediate step was reported.
            Assert.Contains(colors, c => c.R > 0.1 && c.R < 0.9 && c.R == c.B);
        }
    }
}
