using Xamarin.Forms;

namespace LannoTix.Views.UserControls
{
    /// <summary>
    /// A CheckBox with its text beside it; the whole row takes the tap.
    /// </summary>
    public class CheckBoxLabel : CheckBox
    {
        private readonly Label _label;

        public CheckBoxLabel() : this(new Label { VerticalOptions = LayoutOptions.Center })
        {
        }

        private CheckBoxLabel(Label label) : base(label)
        {
            _label = label;
        }

        public string Text
        {
            get => _label.Text;
            set => _label.Text = value;
        }
    }
}
