/*
 * Renders one note card from a NoteItemViewModel: when the binding context changes it colours the
 * title, fills the message and icon strip, and subscribes to the view model's property changes.
 * Long messages are shortened, and a toggle panel switches between the short and full text by
 * flipping IsExpanded on the view model. When that or Message changes, the subscription re-renders
 * the text. Tap handlers play a tap animation, then raise public events carrying the stored view
 * model so the host page can edit, delete or react to a toggle.
 */
using Mobile.Core.Extensions;
using Mobile.Core.Views.AwesomeV5;
using Mobile.Core.Views.Materials;
using LannoTix.Helpers;
using LannoTix.ViewModels.Notes;
using Mobile.Forms.Core.Views;
using Mobile.Forms.Core.Views.Utils;
using System;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LannoTix.Views.Xaml.Notes
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NoteItemView : Frame
    {
        /// <summary>
        /// The view model currently subscribed to, kept so its handler can be removed on the next
        /// binding change and so the tap handlers can pass it on.
        /// </summary>
        private NoteItemViewModel _vm;

        public NoteItemView()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // Unhook the previous view model first, so a recycled or cleared card stops re-rendering
            // for a note it no longer shows.
            if (_vm != null)
            {
                _vm.PropertyChanged -= ViewModelOnPropertyChanged;
            }

            if (BindingContext is NoteItemViewModel vm)
            {
                // Appointment notes take the theme's secondary text colour for the title, other
                // notes blue-grey.
                TitleLabel.TextColor = vm.IsAppointment ? UserControls.Theme.SecondaryText : MaterialColorEnum.BLUE_GREY_500.EnumToColor();
                SetText(vm);

                // Stored before subscribing, because ViewModelOnPropertyChanged re-renders from
                // _vm rather than from its sender.
                _vm = vm;
                vm.PropertyChanged += ViewModelOnPropertyChanged;
            }
        }

        private void SetText(NoteItemViewModel vm)
        {
            // Insight hands back the shortened text and sets truncated. Only a truncated message
            // gets the toggle panel, and the icon strip is rebuilt on every text render.
            var shortMessage = vm.Message.Insight(400, out bool truncated, 8, " [...]");
            SetIcons(vm);
            if (truncated)
            {
                // Show the panel
                TogglePanel.IsVisible = true;
                // Expanded shows the full text with a collapse label and up arrow, otherwise the
                // short text with a "see more" label and down arrow.
                if (vm.IsExpanded)
                {
                    ToggleText.Text = "Réduire";
                    ToggleIcon.Icon = AwesomeCharV5.ANGLE_UP;
                    MessageLabel.Text = vm.Message;
                }
                else
                {
                    ToggleText.Text = "Voir la suite";
                    ToggleIcon.Icon = AwesomeCharV5.ANGLE_DOWN;
                    MessageLabel.Text = shortMessage;
                }
            }
            else
            {
                // Hide the panel
                TogglePanel.IsVisible = false;
                MessageLabel.Text = vm.Message;
            }
        }

        private void SetIcons(NoteItemViewModel vm)
        {
            // Glyph characters are concatenated into one label: agenda first, then home, then
            // those produced from vm.Icons.
            var icons = string.Empty;

            if (vm.IsVisibleInAgenda)
            {
                icons += AwesomeV5.Icons[AwesomeCharV5.CALENDAR_WEEK].ToString();
            }

            if (vm.IsVisibleHome)
            {
                icons += AwesomeV5.Icons[AwesomeCharV5.HOME_LG].ToString();
            }

            icons += vm.Icons.IntToIcon();

            Icons.Text = icons;
        }

        private void ViewModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only these two properties affect the rendered text; any other property change is
            // ignored.
            if (e.PropertyName == nameof(NoteItemViewModel.IsExpanded) ||
                e.PropertyName == nameof(NoteItemViewModel.Message))
            {
                SetText(_vm);
            }
        }

        #region Buttons

        private async void ToggleText_OnTapped(object sender, EventArgs e)
        {
            await sender.TapButtonAnimation();
            // If the view model raises PropertyChanged for IsExpanded, the handler above
            // re-renders the text before ToggleClicked fires, so listeners see the new state.
            _vm.IsExpanded = !_vm.IsExpanded;
            ToggleClicked?.Invoke(sender, _vm);
        }

        private async void Edit_OnClicked(object sender, EventArgs e)
        {
            await sender.TapButtonAnimation();
            // The animation is awaited first, so the event fires only after the tap effect
            // completes.
            EditClicked?.Invoke(sender, _vm);
        }

        private async void Delete_OnClicked(object sender, EventArgs e)
        {
            await sender.TapButtonAnimation();
            DeleteClicked?.Invoke(sender, _vm);
        }

        #endregion

        #region Public Events

        /// <summary>
        /// Each event passes the tapped control as sender and the stored view model as its
        /// argument.
        /// </summary>
        public event EventHandler<NoteItemViewModel> EditClicked;
        public event EventHandler<NoteItemViewModel> DeleteClicked;
        public event EventHandler<NoteItemViewModel> ToggleClicked;

        #endregion
    }
}
