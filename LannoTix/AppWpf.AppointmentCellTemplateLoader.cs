/*
 * Builds, in code, the list cell used for appointments: a ViewCell holding a vertical stack with a
 * one-unit separator line above a four-column, four-row grid. Each child binds to a property of
 * the cell's binding context: Subject, Status, Description and StartDateTime, plus four flags that
 * toggle icons. Colors and converters are fetched from the application resources by key, so every
 * key used here must already be registered. Each call returns a new, independent view tree.
 */
namespace LannoTix {
    using Xamarin.Forms;
    using Mobile.Core.Views.AwesomeV5;
    using Mobile.Forms.Core.Views;

    public partial class AppWpf : Application {

        private sealed partial class AppointmentCellTemplateLoader {
            internal object[] parentValues;
            internal AppWpf root;

            internal object LoadDataTemplate() {
                // The resources are read at call time. The indexer throws if a key is missing, and
                // the casts below throw if a key holds a value of the wrong type.
                ResourceDictionary resources = Application.Current.Resources;

                ViewCell cell = new ViewCell();
                // Spacing 0 keeps the separator flush against the grid.
                StackLayout container = new StackLayout { Spacing = 0 };

                BoxView separator = new BoxView {
                    BackgroundColor = (Color)resources["LightGray"],
                    HeightRequest = 1
                };
                container.Children.Add(separator);

                Grid grid = new Grid();
                // The columns are a fixed 14-wide strip, a star column that takes the remaining
                // width, an auto column, and a fixed 50-wide column for the time. The rows are a
                // 36-high title row, two auto rows, and a 10-high bottom row.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(14) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50) });
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(36) });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(10) });

                BoxView statusBar = new BoxView();
                statusBar.SetBinding(VisualElement.BackgroundColorProperty,
                    new Binding("Status", converter: (IValueConverter)resources["AppointmentStatusColorConverter"]));
                // With no column set, the bar sits in column 0. The row span of 4 makes it run the
                // full grid height, including the empty bottom row, and its color comes from
                // Status through a converter.
                Grid.SetRowSpan(statusBar, 4);
                grid.Children.Add(statusBar);

                Label subjectLabel = new Label {
                    Margin = new Thickness(0, 10, 0, 0),
                    LineBreakMode = LineBreakMode.TailTruncation,
                    FontSize = 18,
                    TextColor = (Color)resources["CellNameColor"]
                };
                Grid.SetColumn(subjectLabel, 1);
                Grid.SetRow(subjectLabel, 0);
                // Spanning columns 1 and 2 lets the subject use both the star and auto columns
                // while stopping short of the time column.
                Grid.SetColumnSpan(subjectLabel, 2);
                subjectLabel.SetBinding(Label.TextProperty, "Subject");
                grid.Children.Add(subjectLabel);

                Label statusLabel = new Label {
                    Margin = new Thickness(0, 0, 0, 0),
                    FontSize = 14,
                    TextColor = (Color)resources["CellSubTitleColor"]
                };
                Grid.SetColumn(statusLabel, 1);
                Grid.SetRow(statusLabel, 1);
                Grid.SetColumnSpan(statusLabel, 2);
                statusLabel.SetBinding(Label.TextProperty,
                    new Binding("Status", converter: (IValueConverter)resources["AppointmentStatusConverter"]));
                // Both the text and the visibility of this label derive from Status, through two
                // separate converters.
                statusLabel.SetBinding(VisualElement.IsVisibleProperty,
                    new Binding("Status", converter: (IValueConverter)resources["ConfirmedToCollapseConverter"]));
                grid.Children.Add(statusLabel);

                Label descriptionLabel = new Label {
                    Margin = new Thickness(0, 0, 0, 0),
                    LineBreakMode = LineBreakMode.TailTruncation,
                    FontSize = 14,
                    TextColor = (Color)resources["CellSubTitleColor"]
                };
                Grid.SetColumn(descriptionLabel, 1);
                // The description stays in column 1 only, so it does not run under the icons
                // placed in columns 2 and 3.
                Grid.SetRow(descriptionLabel, 2);
                descriptionLabel.SetBinding(Label.TextProperty, "Description");
                descriptionLabel.SetBinding(VisualElement.IsVisibleProperty,
                    new Binding("Description", converter: (IValueConverter)resources["EmptyStringToCollapseConverter"]));
                grid.Children.Add(descriptionLabel);

                Label timeLabel = new Label {
                    FontSize = 14,
                    Margin = new Thickness(0, 12, 8, 0),
                    HorizontalOptions = LayoutOptions.End,
                    TextColor = (Color)resources["CellTimeColor"]
                };
                Grid.SetColumn(timeLabel, 3);
                Grid.SetRow(timeLabel, 0);
                // The custom format gives 24-hour time, so a 17:30 start shows as "17:30" and a
                // 9:05 start as "09:05".
                timeLabel.SetBinding(Label.TextProperty, new Binding("StartDateTime", stringFormat: "{0:HH:mm}"));
                grid.Children.Add(timeLabel);

                StackLayout iconsLayout = new StackLayout {
                    HeightRequest = 24,
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.Start,
                    Margin = new Thickness(0, 0, 8, 0)
                };
                Grid.SetRow(iconsLayout, 1);
                Grid.SetColumn(iconsLayout, 2);
                Grid.SetColumnSpan(iconsLayout, 2);
                // The icons cover rows 1–2 and columns 2–3, aligned to the end and top, so they
                // sit under the time at the right edge.
                Grid.SetRowSpan(iconsLayout, 2);

                AwesomeLabelV5 assetIcon = new AwesomeLabelV5();
                // Each glyph is set once. Only visibility is bound, to a separate flag on the
                // item.
                assetIcon.SetValue(AwesomeLabelV5.IconProperty, AwesomeCharV5.FileMedical);
                assetIcon.SetBinding(VisualElement.IsVisibleProperty, "HasAsset");
                iconsLayout.Children.Add(assetIcon);

                AwesomeLabelV5 homeIcon = new AwesomeLabelV5();
                homeIcon.SetValue(AwesomeLabelV5.IconProperty, AwesomeCharV5.HomeUser);
                homeIcon.SetBinding(VisualElement.IsVisibleProperty, "IsAtHome");
                iconsLayout.Children.Add(homeIcon);

                // Unlike its siblings, this is a plain Label with literal text rather than an icon
                // glyph.
                Label billLabel = new Label { Text = "€" };
                billLabel.SetBinding(VisualElement.IsVisibleProperty, "BillReminder");
                iconsLayout.Children.Add(billLabel);

                AwesomeLabelV5 blockedIcon = new AwesomeLabelV5();
                blockedIcon.SetValue(AwesomeLabelV5.IconProperty, AwesomeCharV5.Hospital);
                blockedIcon.SetBinding(VisualElement.IsVisibleProperty, "IsBlocked");
                iconsLayout.Children.Add(blockedIcon);

                // The icons are added last, so where they overlap the status label in column 2
                // they are drawn above it.
                grid.Children.Add(iconsLayout);

                container.Children.Add(grid);
                cell.View = container;
                // The cell is returned as object, to be used as the template's content factory
                // result.
                return cell;
            }
        }
    }
}
