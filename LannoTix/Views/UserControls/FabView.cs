using System;
using LannoTix.Views.Utils;
using Mobile.Core.Views.AwesomeV5;
using Mobile.Forms.Core.Views;
using Xamarin.Forms;

namespace LannoTix.Views.UserControls
{
    /// <summary>
    /// The round "add" button floating at the bottom right of a list; Tapped passes it as sender.
    /// </summary>
    public class FabView : Frame
    {
        public FabView()
        {
            CornerRadius = 28;
            WidthRequest = HeightRequest = 56;
            Padding = 0;
            Margin = 20;
            BackgroundColor = Theme.Accent;
            HorizontalOptions = VerticalOptions = LayoutOptions.End;
            Content = new AwesomeLabelV5
            {
                Icon = AwesomeCharV5.Plus, FontSize = 24, TextColor = Color.White, HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center
            };
            this.AddTap(() => Tapped?.Invoke(this, EventArgs.Empty));
        }

        public event EventHandler Tapped;
    }
}
