/*
 * Shows a page with three step images and a back button that closes it. The constructor flag
 * records whether the caller opened the page modally, so the button pops the matching navigation
 * stack.
 */
using System;
using Mobile.Forms.Core.Views.Utils;
using LannoTix.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LannoTix.Views.Xaml.SMS
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LockInBackGroundView : ContentPage
    {
        /// <summary>
        /// Must match how the page was shown, because popping the other stack would not remove this
        /// page.
        /// </summary>
        private bool _shouldModal;
        public LockInBackGroundView(bool shouldModal)
        {
            _shouldModal = shouldModal;
            // Runs before the image assignments because it creates Step1Image to Step3Image from
            // the XAML.
            InitializeComponent();

            Step1Image.Source = LocalImageSource.FromFile("Optimization Samsung 5.1.jpg");
            Step2Image.Source = LocalImageSource.FromFile("Optimization Samsung 5.2.jpg");
            Step3Image.Source = LocalImageSource.FromFile("Optimization Samsung 5.3.jpg");
        }

        private async void BackButton_OnClicked(object sender, EventArgs e)
        {
            // Awaited first, so the page closes only after the tap animation finishes.
            await AnimationHelper.TapButtonAnimation(sender);
            
            if (_shouldModal)
            {
                await Navigation.PopModalAsync();
            }
            else
            {
                await Navigation.PopAsync();
            }
        }
    }
}
