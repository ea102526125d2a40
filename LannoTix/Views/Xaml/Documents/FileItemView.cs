/*
 * Lays out a tick box, the title, and a line with the date, the size and a local-copy mark, all
 * bound to a FileViewModel set as binding context. The row does not act on selection or opening
 * itself. It raises SelectionChanged or Open with its view model, and whoever holds the list
 * handles them.
 */
using System;
using LannoTix.Converters;
using LannoTix.ViewModels.Documents;
using LannoTix.Views.UserControls;
using LannoTix.Views.Utils;
using Xamarin.Forms;

namespace LannoTix.Views.Xaml.Documents
{
    /// <summary>
    /// A row of the documents list: the tick box selects the document, a tap elsewhere opens it.
    /// </summary>
    public class FileItemView : ContentView
    {
        public FileItemView()
        {
            var check = new UserControls.CheckBox { Margin = new Thickness(10, 0) };
            check.SetBinding(UserControls.CheckBox.IsToggledProperty, nameof(FileViewModel.IsSelected));
            // The view model is read from BindingContext when the event fires, so the handler gets
            // the row's current item.
            check.Toggled += (s, e) => SelectionChanged?.Invoke(this, (FileViewModel)BindingContext);
            var title = new Label { FontAttributes = FontAttributes.Bold, TextColor = Theme.PrimaryDark };
            // These paths go through the view model's File, the document record.
            title.SetBinding(Label.TextProperty, "File.Title");
            var date = new Label { FontSize = 12 };
            date.SetBinding(Label.TextProperty, "File.Received", stringFormat: "{0:dd/MM/yyyy HH:mm}");
            var size = new Label { FontSize = 12 };
            // The size is shown only through SizeToStringConverter.
            size.SetBinding(Label.TextProperty, "File.Size", converter: new SizeToStringConverter());
            var local = new Label { FontSize = 12, Text = "sur le téléphone", TextColor = Theme.Primary };
            // The mark is visible only while IsDownloaded is true.
            local.SetBinding(IsVisibleProperty, nameof(FileViewModel.IsDownloaded));
            var details = new StackLayout { Orientation = StackOrientation.Horizontal, Children = { date, size, local } };
            Content = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(0, 8),
                Children = { check, new StackLayout { Spacing = 0, Children = { title, details } } }
            };
            // Open passes the same BindingContext cast as SelectionChanged.
            this.AddTap(() => Open?.Invoke(this, (FileViewModel)BindingContext));
        }

        public event EventHandler<FileViewModel> SelectionChanged;

        public event EventHandler<FileViewModel> Open;
    }
}
