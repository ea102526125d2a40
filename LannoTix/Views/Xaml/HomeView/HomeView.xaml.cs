/*
 * Runs the app's home page. The constructor reads the view model from the XAML binding context and
 * hooks its Disconnect event, which sends the user back to the login page. It then counts launches
 * for the rating prompt and, on iOS or Android tablets, adds a blurred background and a logo. Each
 * appearance may open the push-notification setup modal, then opens any pending push page and
 * checks rating at the same time, then initializes the view model and may open a synchronization
 * modal. InitializeRating must run before ManageRateItem because the rating keys and settings
 * accessor come from it; the constructor ensures this order.
 */
namespace LannoTix.Views.Xaml.HomeView
{
    using FFImageLoading.Transformations;
    using LannoTix.Extensions;
    using LannoTix.Helpers;
    using LannoTix.Interfaces;
    using LannoTix.Models.Api.Push;
    using LannoTix.Models.Local;
    using LannoTix.ViewModels;
    using LannoTix.ViewModels.Patients;
    using LannoTix.Views.Layout;
    using LannoTix.Views.PagesBase;
    using LannoTix.Views.WPF;
    using LannoTix.Views.Xaml.Agenda;
    using LannoTix.Views.Xaml.AppointmentViews;
    using LannoTix.Views.Xaml.CurrentDayViews;
    using LannoTix.Views.Xaml.Documents;
    using LannoTix.Views.Xaml.Notes;
    using LannoTix.Views.Xaml.Parameters;
    using LannoTix.Views.Xaml.PatientsView;
    using LannoTix.Views.Xaml.Reminders;
    using LannoTix.Views.Xaml.SMS;
    using LannoTix.Views.Xaml.SyncTraceViews;
    using LannoTix.Views.Xaml.Videos;
    using Mobile.Core.Views.AwesomeV5;
    using Mobile.Core.Helpers;
    using Mobile.Core.Interfaces;
    using Mobile.Forms.Core.Views.Utils;
    using Plugin.Connectivity;
    using Plugin.Messaging;
    using System;
    using System.Threading.Tasks;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    using LannoTix.Models.Db;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomeView : ContentPage
    {
        /// <summary>
        /// Settings keys for the "rated" and "rate later" flags, built by InitializeRating. They
        /// stay null on WPF, where ManageRateItem returns before reading them.
        /// </summary>
        private string _hasRatedKey;
        private string _rateLaterKey;
        private ISettingsAccessor _settingsAccessor;
        /// <summary>
        /// Launch count for the current version, already including this construction;
        /// ManageRateItem starts prompting once it reaches 5.
        /// </summary>
        private int _launchCount;

        private readonly HomeViewModel _homeViewModel;
        /// <summary>
        /// Push payload handed to the constructor; OpenPushData clears it after use so later
        /// appearances do not open the same page again.
        /// </summary>
        private PushNotificationDataModel _pushData;
        /// <summary>
        /// Set once the synchronization modal has been pushed; OnAppearing reads and clears it.
        /// </summary>
        private bool _hasResynced;

        private static readonly String BackgroundResource = "landing.jpg";
        private static readonly String LogoResource = "logo.png";

        public HomeView(PushNotificationDataModel pushData)
        {
            _pushData = pushData;
            InitializeComponent();
            // The direct cast needs the XAML to set a HomeViewModel as BindingContext: another
            // type throws InvalidCastException, and a null context fails on the Disconnect
            // subscription below.
            _homeViewModel = (HomeViewModel) BindingContext;
            _homeViewModel.Disconnect += (sender, args) =>
            {
                if (Application.Current != null)
                {
                    // The page swap is marshalled to the main thread so it works whichever thread
                    // raises Disconnect; it replaces the main page and drops the whole navigation
                    // stack.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        Application.Current.MainPage = new LoginView(null);
                    });
                }
            };

            // Runs once per HomeView instance, so the launch count grows per page construction,
            // not per appearance.
            InitializeRating();
            Title = AppConfig.IsSmsApp ? "Rappels SMS CybeLor" : "CybeLor";
            TabletAdaptation();
        }

        /// <summary>
        /// Only non-phone idioms on iOS or Android get past this check. For example, an iPad
        /// continues, while an Android phone or a WPF window returns and keeps the plain XAML
        /// layout.
        /// </summary>
        private void TabletAdaptation()
        {
            if (Device.Idiom == TargetIdiom.Phone ||
                (Device.RuntimePlatform != Device.iOS && Device.RuntimePlatform != Device.Android))
            {
                return;
            }

            NavigationPage.SetHasNavigationBar(this, false);

            var backgroundImage = new FFImageLoading.Forms.CachedImage()
            {
                Source = LocalImageSource.FromFile(BackgroundResource),
                Aspect = Aspect.AspectFill,
            };
            // The blur radius depends on the platform: 40 on iOS and 200 on Android.
            if (Device.RuntimePlatform == Device.iOS)
            {
                backgroundImage.Transformations.Add(new BlurredTransformation
                {
                    Radius = 40,
                });
            }
            else
            {
                backgroundImage.Transformations.Add(new BlurredTransformation
                {
                    Radius = 200
                });
            }

            var logo = new FFImageLoading.Forms.CachedImage()
            {
                Source = LocalImageSource.FromFile(LogoResource),
                HeightRequest = 140,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Start,
                Margin = new Thickness(0, 20)
            };
            // Both images go in at index 0, logo first, so the background ends up at index 0 under
            // the logo and both sit behind the children declared in XAML.
            ContentGrid.Children.Insert(0, logo);

            ContentGrid.Children.Insert(0, backgroundImage);

            // The 180 top margin clears the logo: 20 top margin, plus 140 height, plus 20 bottom
            // margin, equals 180.
            IconsPanel.Margin = new Thickness(40, 180, 40, 0);
            IconsPanel.SeperatorSize = 20;

        }

        /// <summary>
        /// Because this is async void, base.OnAppearing runs only after every await below, and
        /// exceptions are not returned to any caller.
        /// </summary>
        protected override async void OnAppearing()
        {
            if (UserSettings.Current.IsDevelopper)
            {
                // The trace button is only ever shown here, never hidden.
                TraceButton.IsVisible = true;
            }

            // Pushed on every appearance while both flags remain false.
            if (!UserSettings.Current.HasPopNotificationsParameters &&
                !UserSettings.Current.HasRequestNotificationsOnIos)
            {
                await Navigation.PushModalAsync(new NavigationPageBase(new PageWrapper<ActivatePushNotificationsView>(new ActivatePushNotificationsView(true))));
            }

            // Opening the push page and checking rating run at the same time, so a rating alert
            // may show while the push page is being pushed.
            await Task.WhenAll(OpenPushData(), ManageRateItem());


            // After a resync the modal sync view closes and this page appears again; the flag
            // skips one Initialize call on that return and is then cleared, so the next appearance
            // checks again. A sync that succeeded skips nothing: the counts load on that return.
            if (!_hasResynced || UserSettings.Current.HasConfiguredApplication)
            {
                // A true result from Initialize opens the synchronization view modally and sets
                // the flag used above.
                if (await _homeViewModel.Initialize(false))
                {
                    await Navigation.PushModalAsync(new SynchronizationView(true));
                    _hasResynced = true;
                }
            }
            else
            {
                _hasResynced = false;
            }

            base.OnAppearing();
        }

        /// <summary>
        /// Asks the helper which page the push payload maps to, pushes it if one is returned, then
        /// clears the payload. If the helper throws, the payload is kept and retried on the next
        /// appearance.
        /// </summary>
        private async Task OpenPushData()
        {
            if (_pushData == null)
            {
                return;
            }

            var page = await PushNotificationHelper.GetPageToOpen(_pushData);
            if (page != null)
            {
                await Navigation.PushAsync(page);
            }

            _pushData = null;
        }

        private void InitializeRating()
        {
            // On WPF the keys, accessor and launch count are never set; ManageRateItem's own WPF
            // check keeps it from using them.
            if (Device.RuntimePlatform == Device.WPF)
            {
                return;
            }

            _settingsAccessor = MobileUnity.Resolve<ISettingsAccessor>();
            var versionName = MobileUnity.Resolve<IAppInfo>().VersionName;

            // On Android the flags are not tied to a version, so one rating covers all versions.
            // Elsewhere they carry the version name; for version "2.1" the key becomes
            // "hasRated2.1", so each new version can ask again.
            if (Device.RuntimePlatform == Device.Android)
            {
                _hasRatedKey = "hasRated";
                _rateLaterKey = "rateLater";
            }
            else
            {
                _hasRatedKey = "hasRated" + versionName;
                _rateLaterKey = "rateLater" + versionName;
            }

            // The launch counter always includes the version, so on every platform it starts over
            // with each new version.
            var launchCountKey = "launchCount" + versionName;
            // The stored value is incremented and written back, so the fifth construction within a
            // version reads 4 and stores 5.
            _launchCount = _settingsAccessor.ReadInt(launchCountKey);
            _launchCount++;
            _settingsAccessor.Add(launchCountKey, _launchCount);
        }

        /// <summary>
        /// Decides what rating UI to show. If already rated, the item is hidden. Below 5 launches,
        /// nothing changes. From 5 launches on, the item is shown if "later" was chosen before;
        /// otherwise the question is asked, but only when online. For example, on the 5th launch,
        /// not rated, no "later", and connected, the alert appears.
        /// </summary>
        private async Task ManageRateItem()
        {
            if (AppConfig.IsSmsApp)
            {
                return;
            }

            if (Device.RuntimePlatform == Device.WPF)
            {
                return;
            }

            if (_settingsAccessor.ReadBoolean(_hasRatedKey))
            {
                RateItem.IsVisible = false;
            }
            else if (_launchCount >= 5)
            {
                if (_settingsAccessor.ReadBoolean(_rateLaterKey))
                {
                    RateItem.IsVisible = true;
                }
                else
                {
                    if (CrossConnectivity.Current.IsConnected)
                    {
                        await ShowRateQuestion();
                    }
                }
            }
        }

        /// <summary>
        /// Same effect as answering yes in ShowRateQuestion: it tracks the event, stores the rated
        /// flag, hides the item and opens the store rating.
        /// </summary>
        private async void RateApp_OnTapped(object sender, EventArgs e)
        {
            await sender.TapButtonAnimation();

            MobileUnity.Resolve<ITracker>().Send("Store", "Rate", "Rate now");
            _settingsAccessor.Add(_hasRatedKey, true);
            RateItem.IsVisible = false;
            MobileUnity.Resolve<IDeviceApi>().RateApp();
        }

        /// <summary>
        /// A "later" answer stores the rate-later flag, so later launches show the home item
        /// instead of asking again.
        /// </summary>
        private async Task ShowRateQuestion()
        {
            if (await DisplayAlert("Noter CybeLor", "Que diriez-vous de noter l'application?", "Oui", "Plus tard"))
            {
                MobileUnity.Resolve<ITracker>().Send("Store", "Rate", "Rate now");
                _settingsAccessor.Add(_hasRatedKey, true);
                RateItem.IsVisible = false;
                MobileUnity.Resolve<IDeviceApi>().RateApp();
            }
            else
            {
                await DisplayAlert("Noter plus tard", "Vous pourrez noter l'application depuis la page d'accueil.", "Ok");
                MobileUnity.Resolve<ITracker>().Send("Store", "Rate", "Rate later");
                _settingsAccessor.Add(_rateLaterKey, true);
                RateItem.IsVisible = true;
            }
        }

        private async void NavigateToAgenda_OnTapped(object sender, EventArgs e)
        {
            await sender.TapButtonAnimation();
            await Navigation.PushAsync(new AgendaViewV2());
        }

        private async void NavigateToPatients_OnTapped(object sender, EventArgs e)
        {
            await sender.TapButtonAnimation();
            await Navigation.PushAsync(new PatientsTabbedView());
        }

        private async void NavigateToParameters_OnTapped(object sender, EventArgs e)
        {
            await sender.TapButtonAnimation();

            // Every non-phone idiom gets the WPF parameters view, including tablets on iOS and
            // Android; only phones get ParametersView.
            if (Device.Idiom != TargetIdiom.Phone)
            {
                await Navigation.PushAsync(new WpfParametersView());
            }
            else
            {
                await Navigation.PushAsync(new ParametersView(false));
            }
        }

        private async void NavigateToNewPatient_OnTapped(object sender, EventArgs e)
        {
            await sender.TapButtonAnimation();
            await Navigation.PushAsync(new PatientEditView());
        }

        private async void NavigateToSMSReminder_OnTapped(object sender, EventArgs e)
        {
            await sender.TapButtonAnimation();

            // The SMS build opens the reminder sender; other builds show an information page about
            // the SMS app.
            if (AppConfig.IsSmsApp)
            {
                await Navigation.PushAsync(new SendRemindersView());
            }
            else
            {
                await Navigation.PushAsync(new SmsAppInformation(false));
            }
        }

        private async void NavigateToNotifications_OnTapped(object sender, EventArgs e)
        {
            await sender.TapButtonAnimation();
            await Navigation.PushAsync(new LastNotificationsView());
        }

        private async void NavigateToAppointmentsToDo_OnTapped(object sender, EventArgs e)
        {
            await sender.TapButtonAnimation();
            await Navigation.PushAsync(new AppointmentToDoView());
        }

        /// <summary>
        /// The patient list runs NewAppointmentPatientsCallBack when a patient is picked, which
        /// stacks the new-appointment page on top of the list.
        /// </summary>
        private async void NavigateToNewAppointment_OnTapped(object sender, EventArgs e)
        {
            await sender.TapButtonAnimation();
            var view = new PatientsListView(NewAppointmentPatientsCallBack);
            view.SetViewModel(new PatientsViewModel());
            await Navigation.PushAsync(view);
        }

        private async void NavigateToNewDocument_OnTapped(object sender, EventArgs e)
        {
            await sender.TapButtonAnimation();
            await Navigation.PushAsync(new NewDocumentView(false, null, NewDocumentAction.None));
        }

        private async void NavigateToDocuments_OnTapped(object sender, EventArgs e)
        {
            await sender.TapButtonAnimation();
            await Navigation.PushAsync(new DocumentsView());
        }

        /// <summary>
        /// Uses only the picked patient's Id; a null patient would throw here.
        /// </summary>
        private async Task NewAppointmentPatientsCallBack(Patient patient)
        {
            await Navigation.PushAsync(new NewAppointment(patient.Id, true));
        }

        /// <summary>
        /// Unlike the other handlers, this one pushes without the tap animation.
        /// </summary>
        private async void NavigateToUpdates_OnTapped(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new NewVersionView(null, true));
        }

        private async void NavigateToUpload_OnTapped(object sender, EventArgs e)
        {
            await sender.TapButtonAnimation();
            await Navigation.PushAsync(new CurrentUploadsView(null));
        }

        private async void NavigateToNewNote_OnTapped(object sender, EventArgs e)
        {
            await sender.TapButtonAnimation();
            await Navigation.PushAsync(new CreateOrUpdateNoteView());
        }

        private async void NavigateToMyNotes_OnTapped(object sender, EventArgs e)
        {
            await sender.TapButtonAnimation();
            await Navigation.PushAsync(new NotesListView());
        }

        private async void NavigateToSMSAll_OnTapped(object sender, EventArgs e)
        {
            await sender.TapButtonAnimation();
            await Navigation.PushAsync(new SmsAllView());
        }

        private async void NavigateToSMSLogs_OnTapped(object sender, EventArgs e)
        {
            await sender.TapButtonAnimation();
            await Navigation.PushAsync(new SmsLogsView());
        }

        private async void NavigateToSMSDay_OnTapped(object sender, EventArgs e)
        {
            await sender.TapButtonAnimation();
            await Navigation.PushAsync(new SmsByDayView(SmsType.ByDay));
        }

        private async void NavigateToVideos_OnTapped(object sender, EventArgs e)
        {
            await sender.TapButtonAnimation();
            await Navigation.PushAsync(new VideoListView());
        }

        private async void NavigateToAppointmentSummaries_OnTapped(object sender, EventArgs e)
        {
            await sender.TapButtonAnimation();
            await Navigation.PushAsync(new SmsSummariesView());
        }

        private async void NavigateToSMS_OnTapped(object sender, EventArgs e)
        {
            await sender.TapButtonAnimation();
            // The "seen" flag is saved before navigating, but the badge is cleared only after the
            // push completes.
            UserSettings.Current.HasSeenNewSmsView = true;
            UserSettings.Current.Save();
            await Navigation.PushAsync(new SmsView());
            SmsItem.IsNew = false;
        }

        private async void NavigateToSMSTraces_OnTapped(object sender, EventArgs e)
        {
            await sender.TapButtonAnimation();
            await Navigation.PushAsync(new SyncTraceListView());
        }

        private async void Logout_OnTapped(object sender, EventArgs e)
        {
            await sender.TapButtonAnimation();
            // After logout the main page is replaced, which discards the whole navigation stack,
            // including this page.
            await HomeViewModel.Logout();
            Application.Current.MainPage = new LoginView(null);
        }

        private async void Contact_OnTapped(object sender, EventArgs e)
        {
            await sender.TapButtonAnimation();
            MobileUnity.Resolve<ITracker>().Send("Contact", "Contact", "");
            // Opened modally with the contact type set before the push.
            var view = new ContactView();
            view.SetType(Models.Api.ContactType.Contact);
            await Navigation.PushModalAsync(view);
        }

        private async void Phone_OnTapped(object sender, EventArgs e)
        {
            await sender.TapButtonAnimation();
            // Dialing happens only after the user confirms.
            var ask = await DisplayAlert("Appeler le 0999 000 000?", "", "oui", "retour");
            if (!ask)
            {
                return;
            }

            var phoneDialer = CrossMessaging.Current.PhoneDialer;
            // When the device cannot place calls, nothing further happens and no message is shown.
            if (phoneDialer.CanMakePhoneCall)
            {
                phoneDialer.MakePhoneCall("+33999000000");
            }
        }

        private async void NavigateToPhoneBook_OnTapped(object sender, EventArgs e)
        {
            await sender.TapButtonAnimation();
            await Navigation.PushAsync(new PhoneBookView());
        }

        private async void NavigateToQrCodes_OnTapped(object sender, EventArgs e)
        {
            await sender.TapButtonAnimation();
            await Navigation.PushAsync(new QrCodeView());
        }
    }
}
