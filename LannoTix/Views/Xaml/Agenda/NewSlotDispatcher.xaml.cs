/*
 * A page that offers four tappable choices for one date and one user. Each tap plays the button
 * animation and then pushes a follow-up page onto the navigation stack, passing along the stored
 * date and user id. The constructor fills both fields before any handler can run.
 */
using System;
using LannoTix.ViewModels.Agenda;
using LannoTix.Views.PagesBase;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Mobile.Forms.Core.Views.Utils;
using LannoTix.Views.Xaml.Agenda.NewSlotViews;

namespace LannoTix.Views.Xaml.Agenda
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewSlotDispatcher : ContentPageBase
    {
        private readonly DateTime _dateTime;
        private readonly string _userId;

        public NewSlotDispatcher(DateTime date, string userId)
        {
            _userId = userId;
            InitializeComponent();

            // The binding context must already be a NewSlotDispatcherViewModel once
            // InitializeComponent returns. If it is not, this cast or the next line throws.
            var vm = (NewSlotDispatcherViewModel) BindingContext;

            // The date is written both to the view model and to the field that the tap handlers
            // read.
            _dateTime = vm.DateTime = date;

            AddPopModalToolbarItem();
        }

        private async void AssignWeek_OnTapped(object sender, EventArgs e)
        {
            await AnimationHelper.TapButtonAnimation(sender);
            await Navigation.PushAsync(new AssignWeek(_dateTime, _userId));
        }

        private async void NewSlot_OnTapped(object sender, EventArgs e)
        {
            await AnimationHelper.TapButtonAnimation(sender);
            await Navigation.PushAsync(new NewSlotView(_dateTime, _userId));
        }

        private async void AddPatient_OnTapped(object sender, EventArgs e)
        {
            await AnimationHelper.TapButtonAnimation(sender);
            await Navigation.PushAsync(new NewSlotAddPatientView(_dateTime, _userId, false));
        }

        private async void AddPrivate_OnTapped(object sender, EventArgs e)
        {
            await AnimationHelper.TapButtonAnimation(sender);
            // This pushes the same page as AddPatient_OnTapped, differing only in the final flag
            // being true.
            await Navigation.PushAsync(new NewSlotAddPatientView(_dateTime, _userId, true));
        }
    }
}
