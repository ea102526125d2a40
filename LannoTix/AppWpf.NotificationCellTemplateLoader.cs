/*
 * Builds the visual layout of one notification list cell in code: a one-unit separator line above
 * a grid with a colored strip and icon on the left, a title and a date on the top row, and detail
 * lines below. All text, colors and the icon come from bindings on the cell's binding context
 * through converters, and the static colors and converters are fetched by key from the running
 * application's resources. Those keys must exist before the first cell is built.
 */
using Mobile.Forms.Core.Views;
using Xamarin.Forms;

namespace LannoTix
{
    public partial class AppWpf
    {
        private sealed partial class NotificationCellTemplateLoader
        {
            internal object[] parentValues;
            internal AppWpf root;
            /// <summary>
            /// Creates a new cell on every call, so cells share no views. The result is typed as
            /// object, so callers cast it to a cell.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var cell = new ViewCell();
                var container = new StackLayout { Spacing = 0d };

                var separator = new BoxView
                {
                    BackgroundColor = (Color)Resource("LightGray"),
                    HeightRequest = 1d
                };
                container.Children.Add(separator);

                var grid = new Grid();
                // Column 0 is a fixed 40 units wide for the strip and icon, column 1 takes the
                // remaining width, and column 2 sizes itself to the date.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(40) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                // Row 0 is fixed at 30 units for the title and date, and row 1 grows to fit the
                // detail lines.
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30) });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                var authorBox = new BoxView();
                Grid.SetRow(authorBox, 0);
                // Spanning both rows makes the colored strip run the full height of the cell,
                // however many detail lines there are.
                Grid.SetRowSpan(authorBox, 2);
                Grid.SetColumn(authorBox, 0);
                authorBox.SetBinding(VisualElement.BackgroundColorProperty,
                    new Binding("NotificationAuthor", converter: (IValueConverter)Resource("NotificationAuthorColorConverter")));
                grid.Children.Add(authorBox);

                var icon = new AwesomeLabelV5();
                icon.SetBinding(AwesomeLabelV5.IconProperty,
                    new Binding("NotificationType", converter: (IValueConverter)Resource("NotificationIconConverter")));
                Grid.SetRow(icon, 0);
                Grid.SetRowSpan(icon, 2);
                Grid.SetColumn(icon, 0);
                icon.FontSize = 30d;
                icon.HorizontalOptions = LayoutOptions.Center;
                icon.VerticalOptions = LayoutOptions.Center;
                icon.TextColor = Color.White;
                // It is added after the colored box in the same cell, so it is drawn on top of it.
                grid.Children.Add(icon);

                var title = new Label();
                Grid.SetColumn(title, 1);
                Grid.SetRow(title, 0);
                title.Margin = new Thickness(0d, 5d, 0d, 0d);
                title.SetBinding(Label.TextProperty,
                    new Binding("NotificationType", converter: (IValueConverter)Resource("NotificationTitleConverter")));
                title.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));
                // Tail truncation keeps the title on one line inside the fixed 30-unit row.
                title.LineBreakMode = LineBreakMode.TailTruncation;
                title.TextColor = (Color)Resource("CellNameColor");
                grid.Children.Add(title);

                var details = new StackLayout();
                Grid.SetColumn(details, 1);
                Grid.SetRow(details, 1);
                // Spanning columns 1 and 2 lets the detail text use the width under the date as
                // well.
                Grid.SetColumnSpan(details, 2);

                var physician = new Label();
                physician.Margin = new Thickness(0d, 0d, 0d, 0d);
                physician.SetBinding(Label.TextProperty, new Binding("PhysicianName", stringFormat: "Pour {0}"));
                // The same property drives both the text and the visibility, through a resource
                // converter.
                physician.SetBinding(VisualElement.IsVisibleProperty,
                    new Binding("PhysicianName", converter: (IValueConverter)Resource("EmptyStringToCollapseConverter")));
                physician.FontAttributes = FontAttributes.Bold;
                physician.LineBreakMode = LineBreakMode.WordWrap;
                physician.FontSize = 14d;
                physician.TextColor = (Color)Resource("CellSubTitleColor");
                details.Children.Add(physician);

                var description = new Label();
                description.Margin = new Thickness(0d, 0d, 0d, 0d);
                description.SetBinding(Label.TextProperty,
                    new Binding(".", converter: (IValueConverter)Resource("NotificationDescriptionAuthorConverter")));
                description.LineBreakMode = LineBreakMode.WordWrap;
                description.FontSize = 14d;
                description.TextColor = (Color)Resource("CellSubTitleColor");
                details.Children.Add(description);

                grid.Children.Add(details);

                var date = new Label();
                Grid.SetColumn(date, 2);
                Grid.SetRow(date, 0);
                date.SetBinding(Label.TextProperty,
                    new Binding("CreationDate", converter: (IValueConverter)Resource("DateConverter")));
                date.FontSize = 14d;
                date.Margin = new Thickness(0d, 5d, 8d, 0d);
                date.HorizontalOptions = LayoutOptions.End;
                date.TextColor = (Color)Resource("CellTimeColor");
                grid.Children.Add(date);

                container.Children.Add(grid);
                cell.View = container;
                return cell;
            }

            /// <summary>
            /// The resource dictionary indexer throws when the key is missing, and a value of the
            /// wrong type makes the cast at the call site throw. Both errors surface while the cell
            /// is being built.
            /// </summary>
            private static object Resource(string key)
            {
                return Application.Current.Resources[key];
            }
        }
    }
}
