/*
 * Settings page that shows one parameters panel at a time, chosen from menu items; each tap
 * handler passes a view type and the tapped item to SetView. The first appearance opens the agenda
 * panel for AgendaMenuItem, and every appearance records that the application is configured.
 */
using LannoTix.Extensions;
using LannoTix.Interfaces;
using LannoTix.Models.Local;
using LannoTix.ViewModels.Parameters;
using LannoTix.Views.UserControls;
using LannoTix.Views.WPF.SyncViews;
using LannoTix.Views.Xaml;
using LannoTix.Views.Xaml.Parameters;
using Mobile.Core.Helpers;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LannoTix.Views.WPF
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class WpfParametersView : SplitView
	{
		/// <summary>
		/// Set on the first OnAppearing, so later appearances keep whichever panel the user last
		/// selected.
		/// </summary>
		bool _isInitialized;

		public WpfParametersView()
		{
			InitializeComponent();
		}

		protected override async void OnAppearing()
		{
			// This is saved on each appearance, so the flag persists even if the user leaves
			// without validating.
			UserSettings.Current.HasConfiguredApplication = true;
			UserSettings.Current.Save();

			if (!_isInitialized)
			{
				_isInitialized = true;
				await this.SetView<AgendaParametersView>(AgendaMenuItem);
			}

			base.OnAppearing();
		}

		private async void AgendaItem_OnTapped(object sender, EventArgs e)
		{
			await this.SetView<AgendaParametersView>(sender as View);
		}

		private async void SynchronizationItem_OnTapped(object sender, EventArgs e)
		{
			await this.SetView<SyncParametersView>(sender as View);
		}

		private async void SmsItem_OnTapped(object sender, EventArgs e)
		{
			await this.SetView<SmsParametersView>(sender as View);
		}

		private async void NotificationsItem_OnTapped(object sender, EventArgs e)
		{
			// Android opens the panel directly; other platforms check notification permission
			// first and show the activation view when it is missing.
			if (Device.RuntimePlatform == Device.Android)
			{
				await this.SetView<NotificationsParametersView>(sender as View);
			}
			else
			{
				bool isPushEnabled = await MobileUnity.Resolve<IDeviceSmsService>().HasNotificationPermission();

				if (isPushEnabled)
					await this.SetView<NotificationsParametersView>(sender as View);
				else
					await this.SetView<ActivatePushNotificationsView>(new ActivatePushNotificationsView(false), sender as View);
			}
		}

		private async void ResyncButton_OnClicked(object sender, EventArgs e)
		{
			await Navigation.PushModalAsync(new SynchronizationView(false));
		}

		private async void ValidateButton_OnClicked(object sender, EventArgs e)
		{
			await Navigation.PopAsync();
		}
	}
}
