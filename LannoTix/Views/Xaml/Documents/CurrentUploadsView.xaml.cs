/*
 * Drives a page listing the uploads held by an UploadService resolved from MobileUnity, with that
 * service itself as the binding context. Each time the page appears, the service's Initialize is
 * awaited. Buttons then retry one item or all items, clean the list, open a new document page for
 * the stored patient, or go back.
 */
using System;
using Mobile.Core.Helpers;
using Mobile.Forms.Core.Views.Utils;
using LannoTix.Services;
using LannoTix.ViewModels.Documents;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LannoTix.Views.Xaml.Documents
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CurrentUploadsView
    {
        #region Properties

        private readonly int? _patientId;
        private readonly UploadService _uploadService;

        #endregion

        public CurrentUploadsView(int? patientId)
        {
            _patientId = patientId;
            InitializeComponent();
            // Resolved only after InitializeComponent, so the XAML is built before the service
            // becomes its binding context.
            _uploadService = MobileUnity.Resolve<UploadService>();
            BindingContext = _uploadService;
        }

        protected override async void OnAppearing()
        {
            // base.OnAppearing runs only after Initialize completes.
            await _uploadService.Initialize();
            base.OnAppearing();
        }

        private async void NewDocument_OnTapped(object sender, EventArgs e)
        {
            await sender.TapButtonAnimation();
            await Navigation.PushAsync(new NewDocumentView(true, _patientId, NewDocumentAction.None));
        }

        private async void BackButton_OnClicked(object sender, EventArgs e)
        {
            await sender.TapButtonAnimation();
            await Navigation.PopAsync();
        }

        private async void Retry_OnClicked(object sender, EventArgs e)
        {
            // The tapped element's context must be an UploadFileViewModel, or this cast throws.
            var evm = (UploadFileViewModel) ((VisualElement) sender).BindingContext;
            await _uploadService.Retry(evm);
        }

        private async void CleanButton_OnClicked(object sender, EventArgs e)
        {
            await sender.TapButtonAnimation();
            _uploadService.Clean();
        }

        private async void RetryAll_OnClicked(object sender, EventArgs e)
        {
            await sender.TapButtonAnimation();
            await _uploadService.Retry();
        }
    }
}
