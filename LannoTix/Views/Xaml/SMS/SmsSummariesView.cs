using LannoTix.ViewModels.Sms;

namespace LannoTix.Views.Xaml.SMS
{
    /// <summary>
    /// Each chosen patient gets one SMS listing their appointments, picked by criterion and physician.
    /// </summary>
    public class SmsSummariesView : SmsSelectionPage
    {
        public SmsSummariesView() : this(new SmsSummariesViewModel())
        {
        }

        private SmsSummariesView(SmsSummariesViewModel viewModel)
            : base("Récapitulatif par SMS", viewModel, viewModel.Initialize, viewModel.SendAll,
                CreatePicker("Critère", "Criteria", "SelectedCriteria"), CreatePicker("Praticien", "Physicians", "SelectedPhysician"), CreateDatePicker("ShowDates"))
        {
        }
    }
}
