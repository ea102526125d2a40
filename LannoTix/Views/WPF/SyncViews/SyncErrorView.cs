using Mobile.Core.Views.Materials;
using LannoTix.Helpers;
using Xamarin.Forms;

namespace LannoTix.Views.WPF.SyncViews
{
    /// <summary>
    /// Shows the error message it has as binding context, and nothing when there is none.
    /// </summary>
    public class SyncErrorView : ContentView
    {
        private readonly Label _message = new Label { TextColor = MaterialColorEnum.Red500.EnumToColor() };

        public SyncErrorView()
        {
            Content = _message;
            IsVisible = false;
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            _message.Text = BindingContext as string;
            IsVisible = BindingContext != null;
        }
    }
}
