/*
 * Builds a form bound to NewDocumentViewModel: a title entry, a patient picker bound to the view
 * model's selection, the names of the photos added, and three buttons. The first appearing
 * initializes the view model with the patient id and may start by taking or picking a photo. Later
 * appearings, such as returning from the camera or the patient picker, do nothing. Sending is
 * guarded against a second tap. After a success the page leaves, and when it was not opened from
 * the upload queue, it first puts that queue beneath itself so the pop lands there.
 */
using System;
using System.Threading.Tasks;
using LannoTix.Extensions;
using LannoTix.ViewModels.Documents;
using LannoTix.Views.UserControls;
using LannoTix.Views.Xaml.PatientsView;
using Xamarin.Forms;

namespace LannoTix.Views.Xaml.Documents
{
    /// <summary>
    /// The photo to start with when the page opens.
    /// </summary>
    public enum NewDocumentAction
    {
        None,
        TakePhoto,
        PickPhoto
    }

    /// <summary>
    /// A new document: a title, a patient or none, and photos taken or picked, queued for the server.
    /// Opened from the upload queue it goes back there; otherwise the queue takes its place.
    /// </summary>
    public class NewDocumentView : ContentPage
    {
        private readonly NewDocumentViewModel _vm = new NewDocumentViewModel();
        private readonly bool _fromUploads;
        private readonly int? _patientId;
        private readonly NewDocumentAction _action;
        private bool _isInitialized;
        private bool _isLock;

        public NewDocumentView(bool fromUploads, int? patientId = null, NewDocumentAction action = NewDocumentAction.None)
        {
            (_fromUploads, _patientId, _action) = (fromUploads, patientId, action);
            Title = "Nouveau document";
            BindingContext = _vm;
            SetDynamicResource(ControlTemplateProperty, "TemplateBase");
            var title = new FrameEntry { Placeholder = "Titre (facultatif)" };
            title.SetBinding(FrameEntry.TextProperty, nameof(NewDocumentViewModel.Title));
            var patient = new SelectPatientView { NoPatientText = "Le document n'ira dans aucun dossier patient." };
            // The picker takes its own binding context from the view model's SelectPatient, so it
            // follows if that object is replaced.
            patient.SetBinding(BindingContextProperty, nameof(NewDocumentViewModel.SelectPatient));
            var photos = new Label();
            photos.SetBinding(Label.TextProperty, nameof(NewDocumentViewModel.PhotoNames));
            Content = new ScrollView
            {
                Content = new StackLayout
                {
                    Margin = 10,
                    Children =
                    {
                        Header("Titre"), title, Header("Patient"), patient, Header("Photos"), photos,
                        Button("Prendre une photo", () => _vm.TakePhoto()),
                        Button("Choisir une photo", () => _vm.PickPhoto()),
                        Button("Envoyer", Send)
                    }
                }
            };
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Only the first appearing runs this. Later ones leave the chosen patient and photos
            // as they are.
            if (_isInitialized)
            {
                return;
            }

            _isInitialized = true;
            await _vm.Initialize(_patientId);
            if (_action != NewDocumentAction.None)
            {
                // Every action other than None and TakePhoto picks a photo.
                await (_action == NewDocumentAction.TakePhoto ? _vm.TakePhoto() : _vm.PickPhoto());
            }
        }

        private async Task Send()
        {
            // Taps while a send is running are ignored. The flag is cleared once the send returns,
            // whether it succeeded or not.
            if (_isLock)
            {
                return;
            }

            _isLock = true;
            if (await _vm.Send())
            {
                if (!_fromUploads)
                {
                    // Putting the queue before this page makes the pop below land on it, with the
                    // same patient id.
                    Navigation.InsertPageBefore(new CurrentUploadsView(_patientId), this);
                }

                await Navigation.PopAsync();
            }

            _isLock = false;
        }

        private static Label Header(string text)
        {
            var label = new Label { Text = text };
            label.SetDynamicResource(StyleProperty, "EntryTitle");
            return label;
        }

        private static Button Button(string text, Func<Task> clicked)
        {
            var button = new Button { Text = text, Margin = new Thickness(0, 5) };
            // Each click awaits the given task, and the button stays enabled while it runs.
            button.Clicked += async (s, e) => await clicked();
            return button;
        }
    }
}
