/*
 * Holds the values a platform renderer draws a shape from: the shape kind, stroke width and
 * colour, the indicator percentage and a threshold, each a bindable property so XAML can bind it.
 * None of them has a change callback or validation, so the view itself neither draws nor reacts,
 * and any redraw must come from whatever watches these properties.
 */
using Xamarin.Forms;

namespace Mobile.Forms.Core.Views.CustomRenderers
{
    /// <summary>
    /// CircleIndicator is the only member, and it is also the default of ShapeTypeProperty.
    /// </summary>
    public enum ShapeType
    {
        CircleIndicator
    }

    /// <summary>
    /// A shape the platform draws (a circle filled to IndicatorPercentage). The view holds the
    /// values the drawing is made from.
    /// </summary>
    public class LocalShapeView : ContentView
    {
        public static readonly BindableProperty ShapeTypeProperty = BindableProperty.Create(nameof(ShapeType), typeof(ShapeType), typeof(LocalShapeView), ShapeType.CircleIndicator);
        public static readonly BindableProperty StrokeWidthProperty = BindableProperty.Create(nameof(StrokeWidth), typeof(float), typeof(LocalShapeView), 1F);
        public static readonly BindableProperty StrokeColorProperty = BindableProperty.Create(nameof(StrokeColor), typeof(Color), typeof(LocalShapeView), Color.Black);
        /// <summary>
        /// Stored as given: nothing here limits it to a range, so the scale it is read on is set by
        /// whatever draws it.
        /// </summary>
        public static readonly BindableProperty IndicatorPercentageProperty = BindableProperty.Create(nameof(IndicatorPercentage), typeof(float), typeof(LocalShapeView), 0F);
        public static readonly BindableProperty PercentageThresholdProperty = BindableProperty.Create(nameof(PercentageThreshold), typeof(float), typeof(LocalShapeView), 0F);

        public ShapeType ShapeType
        {
            get => (ShapeType)GetValue(ShapeTypeProperty);
            set => SetValue(ShapeTypeProperty, value);
        }

        public float StrokeWidth
        {
            get => (float)GetValue(StrokeWidthProperty);
            set => SetValue(StrokeWidthProperty, value);
        }

        public Color StrokeColor
        {
            get => (Color)GetValue(StrokeColorProperty);
            set => SetValue(StrokeColorProperty, value);
        }

        public float IndicatorPercentage
        {
            get => (float)GetValue(IndicatorPercentageProperty);
            set => SetValue(IndicatorPercentageProperty, value);
        }

        public float PercentageThreshold
        {
            get => (float)GetValue(PercentageThresholdProperty);
            set => SetValue(PercentageThresholdProperty, value);
        }
    }
}
