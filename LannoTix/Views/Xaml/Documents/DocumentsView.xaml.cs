/*
 * Code-behind for a documents page. Its view model is the binding context, read right after
 * InitializeComponent, and is loaded for an optional patient id, then driven from button and file
 * item events. The first appearance may show a presentation modal before loading. Later
 * appearances reload and clear the upload service's new-upload flag. The order and delete handlers
 * share one lock flag, so a tap while one of them runs is ignored.
 */
using System;
using Mobile.Core.Helpers;
using Mobile.Core.Interfaces;
using LannoTix.Models.Local;
using LannoTix.Services;
using LannoTix.ViewModels.Documents;
using LannoTix.Views.Xaml.Documents.Presentation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LannoTix.Views.Xaml.Documents
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DocumentsView
    {
        /// <summary>
        /// Stays 0 when the parameterless constructor is used; NewDocument_OnTapped treats any
        /// value of 0 or less as no patient.
        /// </summary>
        private readonly int _patientId;
        private readonly DocumentsViewModel _documentsViewModel;
        
        public DocumentsView()
        {
            InitializeComponent();

            // The explicit cast throws if the XAML sets a binding context of another type.
            _documentsViewModel = (DocumentsViewModel) BindingContext;
        }
        
        public DocumentsView(int patientId)
        {
            _patientId = patientId;
            InitializeComponent();

            _documentsViewModel = (DocumentsViewModel) BindingContext;            
        }

        /// <summary>
        /// Set before the first await in each guarded handler, so a second tap during the animation
        /// or awaited work returns at once until finally clears it.
        /// </summary>
        private bool _lock;
        private bool _initialized;

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // Reappearances, for example after returning from a details page or a modal, only
            // refresh the list.
            if (_initialized)
            {
                await _documentsViewModel.Initialize(_patientId);
                UploadService.HasNewUpload = false;
                return;
            }

            // Set before any await, so an appearance that happens after the presentation modal
            // closes takes the reload branch instead of running this path again.
            _initialized = true;

            var settings = UserSettings.Current;
            if (!settings.HideDocumentSlider)
            {
                // Compares only the date parts, so the modal can show again on a new day whatever
                // the time.
                if (settings.LastDocumentSliderView.Date !=
                    MobileUnity.Resolve<IDateTimeService>().Now.Date)
                {
                    await Navigation.PushModalAsync(new DocumentsPresentationView());
                }
            }

            await _documentsViewModel.Initialize(_patientId);
        }
        
        private void ListView_OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
        }

        private async void OrderButton_OnClicked(object sender, EventArgs e)
        {
            if (_lock) return;
            _lock = true;
            
            try
            {
                await Mobile.Forms.Core.Views.Utils.AnimationHelper.TapButtonAnimation(sender);
                await Navigation.PushModalAsync(new UserControls.PickerView(_documentsViewModel.SortPicker));
            }
            finally
            {
                _lock = false;
            }
        }

        private async void DownloadAllButton_OnClicked(object sender, EventArgs e)
        {
            await Mobile.Forms.Core.Views.Utils.AnimationHelper.TapButtonAnimation(sender);
            await _documentsViewModel.DownloadAll();
        }
        
        private void FileItemView_OnSelectionChanged(object sender, FileViewModel e)
        {
            _documentsViewModel.UpdateSelection();
        }

        private async void FileItemView_OnOpen(object sender, FileViewModel e)
        {
            await Navigation.PushAsync(new DocumentDetailsView(e.File.Id));
        }
        
        private void CancelDeletion_OnClicked(object sender, EventArgs e)
        {
            _documentsViewModel.CancelSelection();
        }

        private async void DeleteLocalButton_OnClicked(object sender, EventArgs e)
        {
            if (_lock)
                return;
            _lock = true;

            try
            {
                await Mobile.Forms.Core.Views.Utils.AnimationHelper.TapButtonAnimation(sender);
                await _documentsViewModel.DeleteLocally();
            }
            finally
            {
                _lock = false;
            }
        }

        private async void DeleteRemoteButton_OnClicked(object sender, EventArgs e)
        {
            if (_lock)
                return;
            _lock = true;
            
            try
            {
                await Mobile.Forms.Core.Views.Utils.AnimationHelper.TapButtonAnimation(sender);
                // Only the first button, Continuer, returns true; cancelling skips the remote
                // deletion.
                if (await DisplayAlert("Suppression", "Vous êtes sur le point de supprimer définitivement vos fichiers de votre compte CybeLor.", "Continuer", "Annuler"))
                {
                    await _documentsViewModel.DeleteRemote();
                }
            }
            finally
            {
                _lock = false;
            }
        }

        private async void NewDocument_OnTapped(object sender, EventArgs e)
        {
            await Mobile.Forms.Core.Views.Utils.AnimationHelper.TapButtonAnimation(sender);
            // A positive id opens the new document page tied to that patient.
            if (_patientId > 0)
                await Navigation.PushAsync(new NewDocumentView(false, _patientId));
            else
                await Navigation.PushAsync(new NewDocumentView(false));
        }
    }
}
