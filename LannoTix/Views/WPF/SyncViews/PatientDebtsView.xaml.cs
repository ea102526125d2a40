namespace LannoTix.Views.WPF.SyncViews {
[global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
public partial class PatientDebtsView : global::Xamarin.Forms.Grid, global::LannoTix.Interfaces.Views.IWrappedView {
    private readonly global::LannoTix.ViewModels.Sync.PatientDebtsViewModel _patientDebtsViewModel;
    private bool _isInitialized;
    private global::LannoTix.Views.PagesBase.ContentPageBase _parentPage;
    public PatientDebtsView() {
        InitializeComponent();
        _patientDebtsViewModel = (global::LannoTix.ViewModels.Sync.PatientDebtsViewModel)this.BindingContext;
    }
    public string Title {
        get {
            return "Patients à facturer";
        }
    }
    public async global::System.Threading.Tasks.Task OnAppearing() {
        if (_isInitialized) {
            return;
        }
        _isInitialized = true;
        await _patientDebtsViewModel.Initialize();
    }
    public global::System.Threading.Tasks.Task OnDisappearing() {
        return global::System.Threading.Tasks.Task.FromResult(0);
    }
    public global::LannoTix.Views.PagesBase.ContentPageBase ParentPage {
        get {
            return this._parentPage;
        }
        set {
            if (object.Equals(this._parentPage, value)) {
                return;
            }
            this._parentPage = value;
            this.OnPropertyChanged("ParentPage");
        }
    }
    private void Picker_OnSelectedIndexChanged(object sender, global::System.EventArgs e) {
        _patientDebtsViewModel?.FilterPatientDebts();
    }
    private async void RefreshButton_OnClicked(object sender, global::System.EventArgs e) {
        await _patientDebtsViewModel.Refresh();
    }
    private async void UploadDataFilesButton_OnClicked(object sender, global::System.EventArgs e) {
        await _patientDebtsViewModel.UploadViewModel.Upload();
    }
}
}
