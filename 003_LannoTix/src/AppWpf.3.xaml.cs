using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LannoTix
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AppWpf : Application
	{
		/// <summary>
		/// Resources and settings from the XAML are compiled ahead of time.
		/// </summary>
		public AppWpf()
		{
			// Must run first so XAML-declared resources exist before any use.
			InitializeComponent();
		}
	}
}
