using System;
using Xamarin.Forms;

namespace LannoTix.Views.Utils
{
    /// <summary>
    /// A tap that tells where it landed, in the view's units, for views that map the point to a date
    /// or a slot. The platform renderer (Android's SwipeLayoutRenderer) tells taps from swipes and
    /// calls SendTapped/SendLongTapped; the view is the sender, as with TapGestureRecognizer.
    /// </summary>
    public class LocatedTappedGestureRecognizer : GestureRecognizer
    {
        public event EventHandler<Point> Tapped;

        public event EventHandler<Point> LongTapped;

        public void SendTapped(double x, double y)
        {
            Tapped?.Invoke(Parent, new Point(x, y));
        }

        public void SendLongTapped(double x, double y)
        {
            LongTapped?.Invoke(Parent, new Point(x, y));
        }
    }
}
