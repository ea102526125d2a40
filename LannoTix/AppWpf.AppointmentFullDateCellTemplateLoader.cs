/*
 * Builds in code a list cell that shows one appointment: a one-unit gray separator above a grid
 * with two rows and three columns. Colors and value converters are looked up by key in the
 * application's resources. No binding sets a source, so each binding reads from the cell's binding
 * context, which is the item being shown. Each call returns a new ViewCell holding its own
 * controls.
 */
using Mobile.Core.Views.AwesomeV5;
using Mobile.Forms.Core.Views;
using Xamarin.Forms;

namespace LannoTix
{
	public partial class AppWpf : Xamarin.Forms.Application
	{
		private sealed partial class AppointmentFullDateCellTemplateLoader
		{
			internal object[] parentValues;
			internal AppWpf root;
			/// <summary>
			/// Creates the controls, positions each one with attached Grid properties, then wraps
			/// the separator and grid in a stack layout with no spacing.
			/// </summary>
			internal object LoadDataTemplate ()
			{
				var resources = Application.Current.Resources;

				var separator = new BoxView {
					BackgroundColor = (Color)resources["LightGray"],
					HeightRequest = 1d
				};

				var grid = new Grid ();
				// The columns are a fixed 14-unit strip for the status bar, a star column that
				// takes the remaining width for the text, and an auto column sized to the date and
				// icons.
				grid.ColumnDefinitions.Add (new ColumnDefinition { Width = new GridLength (14d) });
				grid.ColumnDefinitions.Add (new ColumnDefinition { Width = GridLength.Star });
				grid.ColumnDefinitions.Add (new ColumnDefinition { Width = GridLength.Auto });
				// Row 0 is fixed at 36 units for the subject and date, and row 1 grows to fit the
				// details and icons.
				grid.RowDefinitions.Add (new RowDefinition { Height = new GridLength (36d) });
				grid.RowDefinitions.Add (new RowDefinition { Height = GridLength.Auto });

				var statusBar = new BoxView ();
				// The "." path passes the whole item to the converter, so the color can depend on
				// more than one property.
				statusBar.SetBinding (VisualElement.BackgroundColorProperty,
					new Binding (".", converter: (IValueConverter)resources["AppointmentStatusColorConverter"]));
				// No column is set, so the bar stays in column 0 and fills the 14-unit strip.
				Grid.SetRowSpan (statusBar, 4);
				grid.Children.Add (statusBar);

				var subjectLabel = new Label {
					Margin = new Thickness (0d, 10d, 0d, 0d),
					LineBreakMode = LineBreakMode.TailTruncation,
					FontSize = 18d,
					TextColor = (Color)resources["CellNameColor"]
				};
				Grid.SetColumn (subjectLabel, 1);
				Grid.SetRow (subjectLabel, 0);
				subjectLabel.SetBinding (Label.TextProperty, new Binding ("Subject"));
				grid.Children.Add (subjectLabel);

				var detailsLayout = new StackLayout ();
				Grid.SetColumn (detailsLayout, 1);
				Grid.SetRow (detailsLayout, 1);

				var statusLabel = new Label {
					Margin = new Thickness (0d, 0d, 0d, 0d),
					FontSize = 14d,
					TextColor = (Color)resources["CellSubTitleColor"]
				};
				statusLabel.SetBinding (Label.TextProperty,
					new Binding ("Status", converter: (IValueConverter)resources["AppointmentStatusConverter"]));
				// Visibility comes from the same Status value through a separate converter, so the
				// text and whether it is shown follow different rules.
				statusLabel.SetBinding (VisualElement.IsVisibleProperty,
					new Binding ("Status", converter: (IValueConverter)resources["ConfirmedToCollapseConverter"]));
				detailsLayout.Children.Add (statusLabel);

				var descriptionLabel = new Label {
					Margin = new Thickness (0d, 0d, 0d, 0d),
					LineBreakMode = LineBreakMode.TailTruncation,
					FontSize = 14d,
					TextColor = (Color)resources["CellSubTitleColor"]
				};
				descriptionLabel.SetBinding (Label.TextProperty, new Binding ("Description"));
				// The description label takes no space when the converter reports that it should
				// be hidden.
				descriptionLabel.SetBinding (VisualElement.IsVisibleProperty,
					new Binding ("Description", converter: (IValueConverter)resources["EmptyStringToCollapseConverter"]));
				detailsLayout.Children.Add (descriptionLabel);

				// The details layout is added only after both labels are in it, and it sits in row
				// 1 of the text column.
				grid.Children.Add (detailsLayout);

				var dateLabel = new Label {
					FontSize = 14d,
					Margin = new Thickness (0d, 12d, 8d, 0d),
					HorizontalOptions = LayoutOptions.End,
					TextColor = (Color)resources["CellTimeColor"]
				};
				Grid.SetColumn (dateLabel, 2);
				Grid.SetRow (dateLabel, 0);
				dateLabel.SetBinding (Label.TextProperty,
					new Binding ("StartDateTime", converter: (IValueConverter)resources["LongDateConverter"]));
				grid.Children.Add (dateLabel);

				var iconsLayout = new StackLayout {
					Orientation = StackOrientation.Horizontal,
					HorizontalOptions = LayoutOptions.End,
					VerticalOptions = LayoutOptions.Start,
					Margin = new Thickness (0d, 0d, 8d, 0d)
				};
				Grid.SetRow (iconsLayout, 1);
				Grid.SetColumn (iconsLayout, 2);

				var assetIcon = new AwesomeLabelV5 ();
				// The icon glyph is fixed, and only its visibility is bound to a flag on the item.
				assetIcon.SetValue (AwesomeLabelV5.IconProperty, AwesomeCharV5.Paperclip);
				assetIcon.SetBinding (VisualElement.IsVisibleProperty, new Binding ("HasAsset"));
				iconsLayout.Children.Add (assetIcon);

				var homeIcon = new AwesomeLabelV5 ();
				homeIcon.SetValue (AwesomeLabelV5.IconProperty, AwesomeCharV5.Home);
				homeIcon.SetBinding (VisualElement.IsVisibleProperty, new Binding ("IsAtHome"));
				iconsLayout.Children.Add (homeIcon);

				// A plain label with fixed text is used here instead of an icon label.
				var billLabel = new Label { Text = "€" };
				billLabel.SetBinding (VisualElement.IsVisibleProperty, new Binding ("BillReminder"));
				iconsLayout.Children.Add (billLabel);

				var blockedIcon = new AwesomeLabelV5 ();
				blockedIcon.SetValue (AwesomeLabelV5.IconProperty, AwesomeCharV5.Ban);
				blockedIcon.SetBinding (VisualElement.IsVisibleProperty, new Binding ("IsBlocked"));
				iconsLayout.Children.Add (blockedIcon);

				grid.Children.Add (iconsLayout);

				// Zero spacing keeps the separator flush against the grid.
				var container = new StackLayout { Spacing = 0d };
				container.Children.Add (separator);
				container.Children.Add (grid);

				return new ViewCell { View = container };
			}
		}
	}
}
