/*
 * Builds the list cell for a queue entry: a nested loader forwards to the owning application,
 * which lays out the patient's name, queue date and motive in a two-row grid bound to the cell's
 * binding context.
 */
using Xamarin.Forms;
using LannoTix.Views.UserControls;

namespace LannoTix
{ public partial class AppWpf : Xamarin.Forms.Application {

        private sealed class QueuePatientTemplateLoader
        {
            internal object[] parentValues;
            internal AppWpf root;

            internal object LoadDataTemplate() => root.LoadQueueEntryTemplate();
        }

        private ViewCell LoadQueueEntryTemplate()
        {
            var grid = new Grid
            {
                Padding = new Thickness(8, 12, 8, 12),
                Margin = new Thickness(5, 2, 5, 2),
                BackgroundColor = Theme.CellBackgroundColor
            };
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            // The star column takes whatever width the date leaves, so a long name is
            // tail-truncated instead of pushing the date off the cell.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var patientLabel = new Label
            {
                TextColor = Theme.CellForegroundColor,
                FontSize = 18,
                LineBreakMode = LineBreakMode.TailTruncation
            };
            patientLabel.SetBinding(Label.TextProperty, new Binding("Patient.FullName"));
            // No row or column is set, so the name sits in row 0, column 0.
            grid.Children.Add(patientLabel);

            var dateLabel = new Label
            {
                Margin = new Thickness(0, 0, 10, 0),
                FontAttributes = FontAttributes.Bold,
                TextColor = Theme.CellForegroundColor
            };
            Grid.SetRow(dateLabel, 0);
            Grid.SetColumn(dateLabel, 1);
            // The "DateConverter" resource is looked up and cast once per cell, here, so it must
            // already be in this application's resources.
            dateLabel.SetBinding(Label.TextProperty, new Binding("QueueDate", converter: (IValueConverter)Resources["DateConverter"]));
            grid.Children.Add(dateLabel);

            var motiveLabel = new Label
            {
                LineBreakMode = LineBreakMode.TailTruncation,
                FontSize = 14,
                TextColor = Theme.CellSubTitleColor
            };
            Grid.SetRow(motiveLabel, 1);
            Grid.SetColumn(motiveLabel, 0);
            // Spanning both columns gives the motive the full cell width under the name and date.
            Grid.SetColumnSpan(motiveLabel, 2);
            motiveLabel.SetBinding(Label.TextProperty, new Binding("Motive"));
            grid.Children.Add(motiveLabel);

            return new ViewCell { View = grid };
        }
    } }
