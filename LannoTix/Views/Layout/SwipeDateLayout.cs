using Xamarin.Forms;

namespace LannoTix.Views.Layout
{
    /// <summary>
    /// The date area of the agenda. Android's SwipeLayoutRenderer tells a tap from a horizontal swipe
    /// on it and sends taps, with their position, to its LocatedTappedGestureRecognizers.
    /// </summary>
    public class SwipeDateLayout : ContentView
    {
    }
}
