using LannoTix.Models.Db;
using LannoTix.ViewModels.Sms;

namespace LannoTix.Views.Xaml.SMS
{
    /// <summary>
    /// One SMS to the patients who have an appointment on the chosen day.
    /// </summary>
    public class SmsByDayView : SmsSelectionPage
    {
        public SmsByDayView(SmsType smsType) : this(new SmsPatientsViewModel(smsType))
        {
        }

        private SmsByDayView(SmsPatientsViewModel viewModel)
            : base("SMS aux patients d'une journée", viewModel, viewModel.Initialize, viewModel.SendAll, CreateDatePicker())
        {
        }
    }
}
