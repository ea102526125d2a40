/*
 * Shows the notification list from the view model that XAML sets as binding context, initializes
 * it each time the page appears and asks it for more notifications when the list requests further
 * items.
 */
using System;
using System.Collections.Generic;
using LannoTix.Extensions;
using LannoTix.Services;
using LannoTix.ViewModels;
using LannoTix.Views.PagesBase;
using Refractored.XamForms.PullToRefresh;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LannoTix.Views.Xaml.CurrentDayViews
{
    public partial class LastNotificationsView : ContentPageBase
    {
        private readonly NotificationsViewModel _notificationsViewModel;

        public LastNotificationsView()
        {
            InitializeComponent();
            // The cast relies on InitializeComponent having set BindingContext, so it must come
            // after that call.
            _notificationsViewModel = (NotificationsViewModel) BindingContext;
            
            List.DisableSelection();
            List.LoadMoreItems += ListOnLoadMoreItems;
            
            if (Device.RuntimePlatform == Device.iOS)
            {
                Icon = "Read_Message";
            }
            
        }

        protected override async void OnAppearing()
        {
            // Initialization finishes before base.OnAppearing runs.
            await _notificationsViewModel.Initialize();
            base.OnAppearing();
        }
        
        private async void ListOnLoadMoreItems()
        {
            await _notificationsViewModel.LoadMoreNotifications();
        }
    }
}
