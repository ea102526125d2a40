/*
 * Wraps Xamarin.Forms view animations in extension methods. Most of them catch any exception from
 * the animation and snap the element straight to the target scale, opacity or visibility instead.
 * The simple effects await the built-in ScaleTo, RotateTo and FadeTo in sequence. DominoIn
 * staggers overlapping scale-ins after ScaleDown collapses the views. ColorTo runs a custom
 * animation named "ColorTo", which CancelAnimation stops by that name.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Mobile.Forms.Core.Views.Utils
{
    public static class AnimationHelper
    {
        public static async Task TapButtonAnimation(this object sender)
        {
            
            // The cast is outside the try, so a sender that is not a VisualElement throws to the
            // caller; the press and release take 200 ms in all.
            var button = (VisualElement)sender;
            try
            {
                await button.ScaleTo(0.8, 100);
                await button.ScaleTo(1, 100);
            }
            catch (Exception e)
            {
                button.Scale = 1.0;
            }
        }

        public static async Task FocusAnimation(object sender)
        {

            var button = (VisualElement)sender;
            try
            {
                await button.ScaleTo(1.4, 300);
                await button.ScaleTo(1, 300);
            }
            catch (Exception e)
            {
                button.Scale = 1.0;
            }
        }

        public static async Task DominoIn(this IEnumerable<View> viewsToAnimate, int animationSpeed = 250,
            Easing easing = null)
        {
            // The sequence is enumerated up to three times (ScaleDown, the loop, the catch), so it
            // should yield the same views each time.
            if (viewsToAnimate == null)
                return;
            try
            {
                easing = easing ?? Easing.SinIn;
                ScaleDown(viewsToAnimate);
                // Multiplication comes before integer division: the default 250 ms gives 500 / 3 =
                // 166 ms between starts, so each view begins before the previous one finishes.
                var transitionDelay = 2 * animationSpeed / 3;
                foreach (var v in viewsToAnimate)
                {
                    // The scale task is discarded so the animations overlap; the method returns
                    // after the last delay, not when the last view finishes growing.
                    _ = v.ScaleTo(1, (uint) animationSpeed, easing);
                    await Task.Delay(transitionDelay);
                }
            }
            catch (Exception e)
            {
                foreach (var v in viewsToAnimate)
                {
                    v.Scale = 1.0;
                }
            }
        }

        public static void ScaleDown(IEnumerable<View> viewsToAnimate)
        {
            if (viewsToAnimate == null)
                return;
            foreach (var view in viewsToAnimate)
            {
                view.Scale = 0;
            }
        }

        public static async Task SafeScaleAndVisibilityTo(this VisualElement viewElement, int scale)
        {
            try
            {
                // Any positive scale means shown; zero or negative means hidden.
                await viewElement.SafeScaleAndVisibilityTo(scale > 0);
            }
            catch (Exception e)
            {
                viewElement.Scale = scale;
            }
        }
        public static async Task SafeScaleAndVisibilityTo(this VisualElement viewElement, bool scale)
        {
            if (viewElement == null)
                return;
            try
            {
                // Visibility is turned on before growing and off only after shrinking, so both
                // animations can be seen.
                if (scale == true)
                    viewElement.IsVisible = true;
                await viewElement.ScaleTo(scale == true ? 1 : 0, 250);
                if (scale == false)
                    viewElement.IsVisible = false;
            }
            catch (Exception e)
            {
                viewElement.Scale = scale == true ? 1 : 0;
            }
        }

        public static async Task SafeScaleTo(this VisualElement viewElement, double scale, uint length = 250)
        {
            if (viewElement == null)
                return;

            try
            {
                await viewElement.ScaleTo(scale, length);
            }
            catch (Exception e)
            {
                viewElement.Scale = scale;
            }
        }
        public static async Task SafeFadeTo(this VisualElement visualElement, double opacity, bool handleVisibility = false)
        {
            if (visualElement == null)
                return;

            try
            {
                // With handleVisibility set, the element is shown before fading in and hidden only
                // when the target opacity is exactly 0.
                if(handleVisibility && opacity > 0)
                    visualElement.IsVisible = true;

                await visualElement.FadeTo(opacity, 500);

                if (handleVisibility && opacity == 0)
                    visualElement.IsVisible = false;
            }
            catch (Exception e)
            {
                visualElement.Opacity = opacity;
            }
        }


        public static async Task Shake(this VisualElement elem, int amplitude = 20, uint totalLength = 250)
        {
            // With the default 250 ms, integer division gives 35 ms per step, 245 ms for all
            // seven. Each swing pair halves the amplitude, also by integer division: 20, 10, 5,
            // then 0. Unlike the other helpers, this one has no catch.
            uint stepLength = totalLength / 7;
            await elem.RotateTo(-amplitude, stepLength);
            await elem.RotateTo(+amplitude, stepLength);
            await elem.RotateTo(-amplitude / 2, stepLength);
            await elem.RotateTo(+amplitude / 2, stepLength);
            await elem.RotateTo(-amplitude / 4, stepLength);
            await elem.RotateTo(+amplitude / 4, stepLength);
            await elem.RotateTo(0, stepLength);
        }
        
        public static Task<bool> ColorTo(this VisualElement self, Color fromColor, Color toColor,
            Action<Color> callback, uint length = 250, Easing easing = null)
        {
            // Each channel moves linearly as t runs from 0 to 1; halfway from black to white gives
            // 0.5 for R, G and B. The animation changes nothing itself, so callback must apply the
            // color.
            return ColorAnimation(self, "ColorTo", (t) =>
                Color.FromRgba(
                    fromColor.R + t * (toColor.R - fromColor.R),
                    fromColor.G + t * (toColor.G - fromColor.G),
                    fromColor.B + t * (toColor.B - fromColor.B),
                    fromColor.A + t * (toColor.A - fromColor.A)), callback, length, easing);
        }

        public static void CancelAnimation(this VisualElement self)
        {
            self.AbortAnimation("ColorTo");
        }

        private static Task<bool> ColorAnimation(VisualElement element, string name, Func<double, Color> transform,
            Action<Color> callback, uint length, Easing easing)
        {
            easing = easing ?? Easing.Linear;

            var taskCompletionSource = new TaskCompletionSource<bool>();
            // A frame is produced every 16 ms. The task completes with the boolean the finished
            // callback receives, so callers can await the whole color change.
            element.Animate(name, transform, callback, 16, length, easing: easing,
                finished: (v, c) => taskCompletionSource.SetResult(c));
            return taskCompletionSource.Task;
        }
    }
}
