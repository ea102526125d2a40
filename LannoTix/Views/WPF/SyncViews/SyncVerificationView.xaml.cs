/*
 * Code-behind for a Grid view that passes button clicks to the SyncVerificationViewModel held in
 * its BindingContext: installing a driver, retrying, and uploading data files. The view model is
 * stored whenever the BindingContext changes, and each handler does nothing while none is set.
 */
using System;
using LannoTix.ViewModels.Sync;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LannoTix.Views.WPF.SyncViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SyncVerificationView : Grid
    {
        private SyncVerificationViewModel _syncVerificationViewModel;

        public SyncVerificationView()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            // A null BindingContext leaves the field null, so the handlers skip; a context of
            // another type throws InvalidCastException.
            _syncVerificationViewModel = (SyncVerificationViewModel) BindingContext;
            base.OnBindingContextChanged();
        }

        private void DownloadOledb_OnClicked(object sender, EventArgs e)
        {
            // Only the true here, against false in the ODBC handler, tells the two driver buttons
            // apart.
            _syncVerificationViewModel?.InstallDriver(true);
        }

        private void DownloadOdbc_OnClicked(object sender, EventArgs e)
        {
            _syncVerificationViewModel?.InstallDriver(false);
        }

        /// <summary>
        /// The handler is async void to fit the event signature, so nothing that raises the click
        /// can await it.
        /// </summary>
        private async void Retry_OnClicked(object sender, EventArgs e)
        {
            if (_syncVerificationViewModel != null)
            {
                await _syncVerificationViewModel.Retry();
            }
        }

        private async void UploadDataFilesButton_OnClicked(object sender, EventArgs e)
        {
            if (_syncVerificationViewModel != null)
            {
                await _syncVerificationViewModel.UploadViewModel.Upload();
            }
        }
    }
}
