/*
 * Lets the user pick a patient through a modal popup and passes the choice to the
 * SelectPatientViewModel taken from the binding context. The popup receives a callback that
 * forwards the chosen patient to that view model, and the clear button resets it there.
 */
using System;
using System.Threading.Tasks;
using LannoTix.Models.Db;
using LannoTix.ViewModels.Patients;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LannoTix.Views.Xaml.PatientsView
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SelectPatientView : Grid
	{
		/// <summary>
		/// Blocks repeat taps during the animation and modal push, so one tap opens only one popup.
		/// </summary>
		private bool _tapLock;

		private SelectPatientViewModel _vm;

		private string _noPatientText;
		public string NoPatientText
		{
			get
			{
				return _noPatientText;
			}
			set
			{
				if (string.Equals(_noPatientText, value, StringComparison.Ordinal))
					return;
				_noPatientText = value;
				OnPropertyChanged(nameof(NoPatientText));

				// Update the Span element
				NoPatientSpan.Text = value;
			}
		}

		public SelectPatientView ()
		{
			InitializeComponent ();
		}
    
		protected override void OnBindingContextChanged()
		{
			base.OnBindingContextChanged();

			if (BindingContext is SelectPatientViewModel vm)
			{
				_vm = vm;
			}
		}

		private async void SelectPatient_OnClicked(object sender, EventArgs e)
		{
			if (_tapLock) return;
			_tapLock = true;
			await Mobile.Forms.Core.Views.Utils.AnimationHelper.TapButtonAnimation(sender);
			await Navigation.PushModalAsync( new SelectPatientPopupView(PatientSelectedCallBack));
			_tapLock = false;
		}
	
		private Task PatientSelectedCallBack(Patient patient)
		{
			_vm.SetPatient(patient);
			// Returns an already completed task because the popup's callback must return a Task.
			return Task.FromResult(0);
		}

		private void ClearPatient_OnClicked(object sender, EventArgs e)
		{
			_vm.ClearPatient();
		}
	}
}
