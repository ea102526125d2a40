/*
 * Converts Forms coordinates on a Skia view into canvas pixels by multiplying them by the ratio of
 * the canvas pixel size to the view's size. The view is treated as an SKCanvasView when it is one
 * and as an SKGLView otherwise.
 */
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;

namespace LannoTix.Extensions
{
    public static class PointExtensions
    {
        public static SKPoint ToSkiaPoint(this Point formsPoint, View canvas)
        {
            // For example, a view 400 units wide with a canvas 1100 pixels wide gives a factor of
            // 2.75, so x = 10 maps to 27.5.
            float scalingFactorX = (canvas as SKCanvasView == null ? (canvas as SKGLView).CanvasSize.Width : (canvas as SKCanvasView).CanvasSize.Width) / (float)canvas.Width;
            float scalingFactorY = (canvas as SKCanvasView == null ? (canvas as SKGLView).CanvasSize.Height : (canvas as SKCanvasView).CanvasSize.Height) / (float)canvas.Height;


            return new SKPoint(scalingFactorX*(float)formsPoint.X, scalingFactorY*(float)formsPoint.Y);
        }
        public static double ToSkiaCoordinate(this double point,View canvas)
        {
            // Only the horizontal factor is used, so this suits widths and x values.
            float scalingFactorX = (canvas as SKCanvasView == null ? (canvas as SKGLView).CanvasSize.Width : (canvas as SKCanvasView).CanvasSize.Width) / (float)canvas.Width;
            return scalingFactorX * point;


        }
        public static int ToSkiaCoordinate(this int point, View canvas)
        {
            float scalingFactorX = (canvas as SKCanvasView == null ? (canvas as SKGLView).CanvasSize.Width : (canvas as SKCanvasView).CanvasSize.Width) / (float)canvas.Width;
            // The product is cut to an integer, so a factor of 2.75 scales 10 to 27.
            return (int)(scalingFactorX * point);


        }

        public static float ScalingFactor(this View canvas)
        {
            return (canvas as SKCanvasView == null ? (canvas as SKGLView).CanvasSize.Width : (canvas as SKCanvasView).CanvasSize.Width) / (float)canvas.Width;
        }
    }
}
