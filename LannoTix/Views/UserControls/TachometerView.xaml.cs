/*
 * Shows a percentage gauge built on a Grid, pushing its bindable values into child elements
 * declared in the XAML: CircleIndicator, TextIndicator and TextLabel. Changes to Percentage,
 * PercentageThreshold, Text and StrokeColor reach OnPropertyChanged, which copies each value to
 * the matching child. When Animate is on, a new Percentage is tweened from the indicator's current
 * value rather than jumping there. TachometerHeight and PercentageTextSize are plain properties
 * that resize children directly in their setters.
 */
using System;
using LannoTix.Extensions;
using Mobile.Core.Views.Materials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LannoTix.Views.UserControls
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class TachometerView : Grid
	{
		/// <summary>
		/// Percentage feeds both the circle and the numeric label, and starts at 0.
		/// </summary>
		public static readonly BindableProperty PercentageProperty = BindableProperty.Create("Percentage", typeof(float), typeof(TachometerView), 0F);
		public static readonly BindableProperty PercentageThresholdProperty = BindableProperty.Create("PercentageThreshold", typeof(float), typeof(TachometerView), 0F);
		public static readonly BindableProperty TextProperty = BindableProperty.Create("Text", typeof(string), typeof(TachometerView), null);
		public static readonly BindableProperty StrokeColorProperty = BindableProperty.Create("StrokeColor", typeof(Color), typeof(TachometerView), Color.Black);

		/// <summary>
		/// Fields backing the non-bindable layout properties; they only take effect through their
		/// setters.
		/// </summary>
		int _tachometerHeight;
		double _percentageTextSize;
		float _oldPercentage;
		bool _animate;

		public bool Animate
		{
			get { return _animate; }
			set
			{
				if (_animate == value)
					return;
				_animate = value;
				OnPropertyChanged(nameof(Animate));
			}
		}

		public Color StrokeColor
		{
			get { return (Color)GetValue(StrokeColorProperty); }
			set
			{
				if (StrokeColor == value)
					return;
				SetValue(StrokeColorProperty, value);
				OnPropertyChanged(nameof(StrokeColor));
			}
		}

		public float Percentage
		{
			get { return (float)GetValue(PercentageProperty); }
			set
			{
				if (Percentage == value)
					return;
				SetValue(PercentageProperty, value);
				OnPropertyChanged(nameof(Percentage));
			}
		}

		public float PercentageThreshold
		{
			get { return (float)GetValue(PercentageThresholdProperty); }
			set
			{
				if (PercentageThreshold == value)
					return;
				SetValue(PercentageThresholdProperty, value);
				OnPropertyChanged(nameof(PercentageThreshold));
			}
		}

		public string Text
		{
			get { return (string)GetValue(TextProperty); }
			set
			{
				if (string.Equals(Text, value, StringComparison.Ordinal))
					return;
				SetValue(TextProperty, value);
				OnPropertyChanged(nameof(Text));
			}
		}

		public int TachometerHeight
		{
			get { return _tachometerHeight; }
			set
			{
				if (_tachometerHeight == value) return;
				// Row height and circle width and height all get the same value, so the circle
				// sits in a square slot.
				FirstRowDefinition.Height = new GridLength(value);
				CircleIndicator.HeightRequest = value;
				CircleIndicator.WidthRequest = value;
				_tachometerHeight = value;
				OnPropertyChanged(nameof(TachometerHeight));
			}
		}

		public double PercentageTextSize
		{
			get { return _percentageTextSize; }
			set
			{
				if (_percentageTextSize == value) return;
				TextIndicator.FontSize = value;
				_percentageTextSize = value;
				OnPropertyChanged(nameof(PercentageTextSize));
			}
		}

		public TachometerView()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Names without a case here are passed to the base handler without touching any child.
		/// </summary>
		protected override void OnPropertyChanged(string propertyName = null)
		{
			switch (propertyName)
			{
				case nameof(Percentage):
					if (Animate)
					{
						// The tween starts from what the indicator currently shows, so an
						// animation interrupted midway continues from its on-screen value.
						_oldPercentage = CircleIndicator.IndicatorPercentage;
						new Animation(x =>
						{
							// Interpolates using eased progress x from 0 to 1; with an old value
							// of 20, a target of 80 and x of 0.5, this gives 50.
							float percentage = (Percentage - _oldPercentage) * (float)x + _oldPercentage;
							SetPercentage(percentage);
						}).Commit(this, "drawCircle", 16, 1000, Easing.CubicOut);
					}
					else
					{
						SetPercentage(Percentage);
					}
					break;
				case nameof(PercentageThreshold):
					CircleIndicator.PercentageThreshold = PercentageThreshold;
					break;
				case nameof(Text):
					TextLabel.Text = Text;
					// Hides the label when the text is null or empty.
					TextLabel.IsVisible = !string.IsNullOrEmpty(Text);
					break;
				case nameof(StrokeColor):
					CircleIndicator.StrokeColor = StrokeColor;
					break;
			}

			base.OnPropertyChanged(propertyName);
		}

		void SetPercentage(float percentage)
		{
			CircleIndicator.IndicatorPercentage = percentage;
			// Format "0" rounds to a whole number, so 49.6 is shown as "50%".
			TextIndicator.Text = percentage.ToString("0") + "%";
		}
	}
}
