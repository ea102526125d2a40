using System;
using LannoTix.Views.UserControls;
using Xamarin.Forms;

namespace LannoTix.Views.Utils
{
    /// <summary>
    /// Pieces shared by the app's plain-code controls.
    /// </summary>
    public static class ViewHelper
    {
        /// <summary>
        /// The controls raise their own Tapped/Clicked from this, with themselves as sender, because
        /// the handlers animate the sender or read its BindingContext.
        /// </summary>
        public static void AddTap(this View view, Action tapped)
        {
            view.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(tapped) });
        }

        /// <summary>
        /// A small white-on-colour label (count, "Nouveau"), hidden until the control shows it.
        /// </summary>
        public static Label Badge(string text, Color color, LayoutOptions side)
        {
            return new Label
            {
                Text = text,
                IsVisible = false,
                FontSize = 12,
                TextColor = Color.White,
                BackgroundColor = color,
                Padding = new Thickness(6, 2),
                Margin = 4,
                HorizontalOptions = side,
                VerticalOptions = LayoutOptions.Start
            };
        }

        /// <summary>
        /// The light frame of the form inputs (FrameEntry, FrameEditor, FrameDatePicker).
        /// </summary>
        public static void Framed(this Frame frame, View content)
        {
            frame.HasShadow = false;
            frame.CornerRadius = 4;
            frame.Padding = new Thickness(8, 0);
            frame.Margin = new Thickness(0, 5);
            frame.BorderColor = Theme.DividerColor;
            frame.Content = content;
        }
    }
}
