using Xamarin.Forms;

namespace LannoTix.Views.Renderers
{
    /// <summary>
    /// An Entry kept on one line, scrolling sideways with an ellipsis; Android's CustomEntryRenderer
    /// draws it so and gives password fields a text keyboard.
    /// </summary>
    public class CustomEntry : Entry
    {
    }
}
