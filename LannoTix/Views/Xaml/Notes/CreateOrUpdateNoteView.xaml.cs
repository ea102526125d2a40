/*
 * A Xamarin.Forms page for creating or editing a note, backed by the view model that its XAML sets
 * as BindingContext. Each constructor stores what to load or presets fields, and the first
 * appearance either loads an existing note or initializes a new one. All three buttons share one
 * lock flag, so only one tap action runs at a time.
 */
using System;
using LannoTix.ViewModels.Notes;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Mobile.Forms.Core.Views.Utils;

namespace LannoTix.Views.Xaml.Notes
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CreateOrUpdateNoteView : ContentPage
    {
        private readonly int _noteId;
        private readonly bool _isAppointment;
        private readonly int _patientId;
        private readonly CreateOrUpdateNoteViewModel _createOrUpdateNoteViewModel;
        private bool _isInitialized;
        private bool _isLock;
        
        public CreateOrUpdateNoteView()
        {
            InitializeComponent();

            // The cast requires the XAML to set a CreateOrUpdateNoteViewModel as BindingContext.
            _createOrUpdateNoteViewModel = (CreateOrUpdateNoteViewModel) BindingContext;
        }

        public CreateOrUpdateNoteView(int patientId) : this()
        {
            _patientId = patientId;
        }

        public CreateOrUpdateNoteView(int noteId, bool isAppointment) : this()
        {
            _noteId = noteId;
            _isAppointment = isAppointment;
        }

        /// <summary>
        /// Here _noteId and _patientId stay 0, so OnAppearing calls Initialize(0).
        /// </summary>
        public CreateOrUpdateNoteView(DateTime date, string physicianId) : this()
        {
            _createOrUpdateNoteViewModel.Date = date;
            _createOrUpdateNoteViewModel.ShowInAgenda = true;
            _createOrUpdateNoteViewModel.PhysicianId = physicianId;
        }

        protected override async void OnAppearing()
        {
            // The flag is set before any await, so reappearing while loading starts no second
            // load.
            if (_isInitialized) return;

            _isInitialized = true;

            // A positive id means edit, e.g. noteId 5 loads note 5; 0 takes the new-note path.
            if (_noteId > 0)
            {
                await _createOrUpdateNoteViewModel.InitializeNote(_noteId, _isAppointment);
            }
            else
            {
                await _createOrUpdateNoteViewModel.Initialize(_patientId);
            }
            
            base.OnAppearing();
        }

        private async void BackButton_OnClicked(object sender, EventArgs e)
        {
            if (_isLock) return;
            _isLock = true;
            await AnimationHelper.TapButtonAnimation(sender);
            await Navigation.PopAsync();
            _isLock = false;
        }

        private async void SendButton_OnClicked(object sender, EventArgs e)
        {
            if (_isLock) return;
            _isLock = true;
            await AnimationHelper.TapButtonAnimation(sender);
            // A false result leaves the page open.
            if (await _createOrUpdateNoteViewModel.Send())
                await Navigation.PopAsync();
            _isLock = false;
        }

        private async void DeleteButton_OnClicked(object sender, EventArgs e)
        {
            if (_isLock) return;
            _isLock = true;
            await AnimationHelper.TapButtonAnimation(sender);
            if (await _createOrUpdateNoteViewModel.Delete())
                await Navigation.PopAsync();
            _isLock = false;
        }
    }
}
