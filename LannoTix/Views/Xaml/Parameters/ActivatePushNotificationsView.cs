using System;
using System.Threading.Tasks;
using LannoTix.Interfaces;
using LannoTix.Interfaces.Views;
using LannoTix.Models.Local;
using LannoTix.Views.PagesBase;
using Mobile.Core.Helpers;
using Mobile.Core.Interfaces;
using Xamarin.Forms;

namespace LannoTix.Views.Xaml.Parameters
{
    /// <summary>
    /// Asks the user to allow notifications. Home shows it modally once: either answer marks it
    /// shown (HasPopNotificationsParameters), so home does not reopen it.
    /// </summary>
    public class ActivatePushNotificationsView : StackLayout, IWrappedView
    {
        private readonly bool _modal;

        /// <param name="modal">Shown modally by home, so it closes itself.</param>
        public ActivatePushNotificationsView(bool modal)
        {
            _modal = modal;
            Padding = 20;
            Spacing = 20;
            var activate = new Button { Text = "Activer les notifications", HorizontalOptions = LayoutOptions.Center };
            activate.Clicked += Activate_OnClicked;
            var later = new Button { Text = "Plus tard", IsVisible = modal, HorizontalOptions = LayoutOptions.Center };
            later.SetDynamicResource(StyleProperty, "SecondaryButton");
            later.Clicked += async (s, e) => await Close();
            Children.Add(new Label { Text = "Activez les notifications pour être prévenu des nouveaux rendez-vous, des modifications, des annulations et des messages." });
            Children.Add(activate);
            Children.Add(later);
        }

        public string Title => "Notifications";

        public ContentPageBase ParentPage { get; set; }

        public Task OnAppearing() => Task.CompletedTask;

        public Task OnDisappearing() => Task.CompletedTask;

        private async void Activate_OnClicked(object sender, EventArgs e)
        {
            // Without the permission the device's notification settings open, where the user allows them.
            if (!await MobileUnity.Resolve<IDeviceSmsService>().HasNotificationPermission())
            {
                await MobileUnity.Resolve<IDeviceApi>().OpenNotificationSettings();
            }

            await Close();
        }

        private async Task Close()
        {
            UserSettings.Current.HasPopNotificationsParameters = true;
            UserSettings.Current.Save();
            if (_modal)
            {
                await ParentPage.Navigation.PopModalAsync();
            }
        }
    }
}
