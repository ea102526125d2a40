/*
 * Builds the patient-row SMS page for every patient, with no criteria controls. A single
 * SmsPatientsViewModel of type All serves as context, loader and sender.
 */
using LannoTix.Models.Db;
using LannoTix.ViewModels.Sms;

namespace LannoTix.Views.Xaml.SMS
{
    /// <summary>
    /// One SMS to every patient.
    /// </summary>
    public class SmsAllView : SmsSelectionPage
    {
        public SmsAllView() : this(new SmsPatientsViewModel(SmsType.All))
        {
        }

        private SmsAllView(SmsPatientsViewModel viewModel) : base("SMS à tous les patients", viewModel, viewModel.Initialize, viewModel.SendAll)
        {
        }
    }
}
