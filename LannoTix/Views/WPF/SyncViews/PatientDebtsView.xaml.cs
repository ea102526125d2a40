using System;
using System.Threading.Tasks;
using LannoTix.Interfaces.Views;
using LannoTix.ViewModels.Sync;
using LannoTix.Views.PagesBase;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LannoTix.Views.WPF.SyncViews {
[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class PatientDebtsView : Grid, IWrappedView {
    private readonly PatientDebtsViewModel _patientDebtsViewModel;
    private bool _isInitialized;
    private ContentPageBase _parentPage;
    public PatientDebtsView() {
        InitializeComponent();
        // The view model is whatever the XAML sets as binding context. Any other type throws here.
        _patientDebtsViewModel = (PatientDebtsViewModel)BindingContext;
    }
    public string Title {
        get {
            return "Patients à facturer";
        }
    }
    public async Task OnAppearing() {
        // Data loads on the first appearing only. Later appearances keep it, and the refresh
        // button reloads it.
        if (_isInitialized) {
            return;
        }
        // The flag is set before the await, so an appearing during the load starts no second one.
        // A failed Initialize is not tried again.
        _isInitialized = true;
        await _patientDebtsViewModel.Initialize();
    }
    public Task OnDisappearing() {
        return Task.FromResult(0);
    }
    public ContentPageBase ParentPage {
        get {
            return _parentPage;
        }
        set {
            // Setting the same page again raises no change notification.
            if (Equals(_parentPage, value)) {
                return;
            }
            _parentPage = value;
            OnPropertyChanged(nameof(ParentPage));
        }
    }
    private void Picker_OnSelectedIndexChanged(object sender, EventArgs e) {
        _patientDebtsViewModel?.FilterPatientDebts();
    }
    private async void RefreshButton_OnClicked(object sender, EventArgs e) {
        await _patientDebtsViewModel.Refresh();
    }
    private async void UploadDataFilesButton_OnClicked(object sender, EventArgs e) {
        await _patientDebtsViewModel.UploadViewModel.Upload();
    }
}
}
