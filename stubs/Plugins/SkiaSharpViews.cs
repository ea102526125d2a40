// Stands in for SkiaSharp.Views.Forms' canvas views: plain Forms views whose CanvasSize is their size in device pixels.
using Xamarin.Forms;

namespace SkiaSharp.Views.Forms
{
    public class SKCanvasView : View
    {
        public SKSize CanvasSize => PixelSize(this);

        internal static SKSize PixelSize(View view)
        {
            var scale = Device.Info.ScalingFactor;
            return new SKSize((float)(view.Width * scale), (float)(view.Height * scale));
        }
    }

    public class SKGLView : View
    {
        public SKSize CanvasSize => SKCanvasView.PixelSize(this);
    }
}
