/*
 * Wraps a DocumentFile holding only the id in a FileViewModel and calls Download on each
 * appearing. A returned record fills the title and the received line. The image then loads from
 * the local path when the file is on the device. Without a local copy, the info line is
 * overwritten by the offline message, even when a record came back.
 */
using LannoTix.Models.Api;
using LannoTix.ViewModels.Documents;
using Xamarin.Forms;

namespace LannoTix.Views.Xaml.Documents
{
    /// <summary>
    /// One document, fetched again (and its copy on this device renewed) when online; offline, the
    /// copy kept on this device.
    /// </summary>
    public class DocumentDetailsView : ContentPage
    {
        private readonly FileViewModel _file;
        private readonly Label _info = new Label { Margin = 10 };
        private readonly Image _image = new Image { Aspect = Aspect.AspectFit, VerticalOptions = LayoutOptions.FillAndExpand };

        public DocumentDetailsView(int fileId)
        {
            Title = "Document";
            _file = new FileViewModel(new DocumentFile { Id = fileId });
            Content = new StackLayout { Children = { _info, _image } };
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            var file = await _file.Download();
            // A null result leaves the title and the info line as they were.
            if (file != null)
            {
                Title = file.Title;
                _info.Text = $"{file.FileName}, reçu le {file.Received:dd/MM/yyyy HH:mm}";
            }

            if (_file.IsDownloaded)
            {
                _image.Source = ImageSource.FromFile(_file.LocalPath);
            }
            else
            {
                _info.Text = "Ce document n'est pas sur le téléphone : connectez-vous pour l'ouvrir.";
            }
        }
    }
}
