/*
 * On every appearance, rebuilds a column of labels from GlobalSettings.Current.SyncTraces. Each
 * trace gets a bold header with its type and start and end times, then its non-empty steps,
 * message and exception info, drawn in red when the message type is Error.
 */
using System.Linq;
using LannoTix.Models.Local;
using LannoTix.Models.Sync;
using LannoTix.Views.UserControls;
using Mobile.Core.Models.Api;
using Xamarin.Forms;

namespace LannoTix.Views.Xaml.SyncTraceViews
{
    /// <summary>
    /// Developer screen: the background passes kept in GlobalSettings, newest first, each with its
    /// steps and its final message or error.
    /// </summary>
    public class SyncTraceListView : ContentPage
    {
        private readonly StackLayout _traces = new StackLayout { Margin = 10 };

        public SyncTraceListView()
        {
            Title = "Trace";
            Content = new ScrollView { Content = _traces };
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Cleared first because OnAppearing runs on each return to the page; without this the
            // traces would be added again.
            _traces.Children.Clear();
            // ToList takes a copy, and AsEnumerable makes Reverse the LINQ method that returns a
            // new sequence instead of List.Reverse, which reverses in place and returns nothing;
            // the last stored trace comes first.
            foreach (SyncTrace trace in GlobalSettings.Current.SyncTraces.ToList().AsEnumerable().Reverse())
            {
                // Example: a trace on 5 March from 10:02:03 to 10:02:09 gets the header "<Type>
                // 05/03 10:02:03 - 10:02:09".
                _traces.Children.Add(new Label { FontAttributes = FontAttributes.Bold, Text = $"{trace.Type} {trace.StartDate:dd/MM HH:mm:ss} - {trace.EndDate:HH:mm:ss}" });
                _traces.Children.Add(new Label
                {
                    Text = string.Join("\n", trace.Steps.Append(trace.Message).Append(trace.ExceptionInfo).Where(x => !string.IsNullOrEmpty(x))),
                    TextColor = trace.MessageType == MessageType.Error ? Color.Red : Theme.PrimaryText
                });
            }
            // No traces gives a single placeholder line instead of a blank page.
            if (_traces.Children.Count == 0)
            {
                _traces.Children.Add(new Label { Text = "Aucune trace." });
            }
        }
    }
}
