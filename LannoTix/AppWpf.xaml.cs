/*
 * Builds the app's resource dictionary in code, with converters, colors, styles and cell templates
 * that load on demand, then shows a login page inside a navigation page.
 */
using Mobile.Core.Views.Materials;
using Mobile.Forms.Core.Views;
using LannoTix.Extensions;
using LannoTix.Views.PagesBase;
using LannoTix.Views.UserControls;
using LannoTix.Views.Xaml;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using CoreConverters = Mobile.Forms.Core.Converters;

namespace LannoTix {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AppWpf : Application {
        /// <summary>
        /// Resources are built in code here, so every style and template key exists once the
        /// constructor returns. The login page comes after them, as its controls look them up.
        /// </summary>
        public AppWpf() {
            InitializeComponent();
            MainPage = new NavigationPageBase(new LoginView(null));
        }

        /// <summary>
        /// Colors must be added before the styles that read them through the indexer, since a
        /// missing key throws there. The Button and AwesomeButtonV5 styles are added without keys,
        /// so they apply to every instance of those types.
        /// </summary>
        private void InitializeComponent() {
            var resources = new ResourceDictionary();
            Resources = resources;

            resources.Add("CommandBarBackgroundColor", new SolidColorBrush(Color.Orange));
            resources.Add("CommandBarTextColor", new SolidColorBrush(Color.Blue));

            resources.Add("EmptyStringToCollapseConverter", new CoreConverters.EmptyStringToCollapseConverter());
            resources.Add("EmptyListToVisibleConverter", new CoreConverters.EmptyListToVisibleConverter());
            resources.Add("EmptyListToCollapseConverter", new CoreConverters.EmptyListToCollapseConverter());
            resources.Add("HexToColorConverter", new CoreConverters.HexToColorConverter());
            resources.Add("HeightToHalfTopThicknessConverter", new CoreConverters.HeightToHalfTopThicknessConverter());
            resources.Add("InverseBoolConverter", new CoreConverters.InverseBoolConverter());
            resources.Add("InverseBoolToStringConverter", new CoreConverters.InverseBoolToStringConverter());
            resources.Add("NullToCollapseConverter", new CoreConverters.NullToCollapseConverter());
            resources.Add("NullToVisibleConverter", new CoreConverters.NullToVisibleConverter());
            resources.Add("ShortDateConverter", new CoreConverters.ShortDateConverter());
            resources.Add("DateConverter", new CoreConverters.DateConverter());
            resources.Add("LongFullDateUpperConverter", new CoreConverters.LongFullDateUpperConverter());
            resources.Add("LongDateConverter", new CoreConverters.LongDateConverter());
            resources.Add("LongDateUpperConverter", new CoreConverters.LongDateUpperConverter());
            resources.Add("LogDateConverter", new CoreConverters.LogDateConverter());
            resources.Add("DateFormatUpperConverter", new CoreConverters.DateFormatUpperConverter());
            resources.Add("BoolToStringConverter", new CoreConverters.BoolToStringConverter());
            resources.Add("ListCountConverter", new CoreConverters.ListCountConverter());
            resources.Add("ButtonToggleConverter", new Converters.ButtonToggleConverter());
            resources.Add("SlotColorConverter", new Converters.SlotColorConverter());
            resources.Add("SlotColorBackgroundConverter", new Converters.SlotColorBackgroundConverter());
            resources.Add("BoolToAuthorizedConverter", new Converters.BoolToAuthorizedConverter());
            resources.Add("BoolToColorConverter", new Converters.BoolToColorConverter());
            resources.Add("DurationConverter", new CoreConverters.DurationConverter());
            resources.Add("ListCountToColorConverter", new Converters.ListCountToColorConverter());
            resources.Add("CountToColorConverter", new Converters.CountToColorConverter());
            resources.Add("PastDateToColorConverter", new Converters.PastDateToColorConverter());
            resources.Add("SmsLogTypeToIconConverter", new Converters.SmsLogTypeToIconConverter());
            resources.Add("IntToSlotIconsConverter", new Converters.IntToSlotIconsConverter());
            resources.Add("UploadStatusConverter", new Converters.UploadStatusConverter());
            resources.Add("SizeToStringConverter", new Converters.SizeToStringConverter());
            resources.Add("AppointmentStatusColorConverter", new Converters.AppointmentStatusColorConverter());
            resources.Add("AppointmentStatusPhysicianColorConverter", new Converters.AppointmentStatusPhysicianColorConverter());
            resources.Add("AppointmentStatusPhysicianTextColorConverter", new Converters.AppointmentStatusPhysicianTextColorConverter());
            resources.Add("AppointmentStatusConverter", new Converters.AppointmentStatusConverter());
            resources.Add("BoolToDisabledColor", new Converters.BoolToDisabledColor());
            resources.Add("ConfirmedToCollapseConverter", new Converters.ConfirmedToCollapseConverter());
            resources.Add("NotificationIconConverter", new Converters.NotificationIconConverter());
            resources.Add("NotificationTitleConverter", new Converters.NotificationTitleConverter());
            resources.Add("NotificationDescriptionAuthorConverter", new Converters.NotificationDescriptionAuthorConverter());
            resources.Add("NotificationAuthorColorConverter", new Converters.NotificationAuthorColorConverter());
            resources.Add("SelectedItemBackgroundColorConverter", new Converters.SelectedItemBackgroundColorConverter());
            resources.Add("SelectedItemTextColorConverter", new Converters.SelectedItemTextColorConverter());
            resources.Add("TemplateBase", new TemplateBase());

            resources.Add("LightGray", Color.FromHex("#E2E2E2"));
            resources.Add("SecondaryTextColor", Color.FromHex("#9DA7B2"));
            resources.Add("FormPageBackground", Color.FromHex("#EBF9FD"));
            resources.Add("FormSectionBackground", Color.White);
            resources.Add("CellTimeColor", Color.FromHex("#767676"));
            resources.Add("CellNameColor", Color.FromHex("#303030"));
            resources.Add("CellSubTitleColor", Color.FromHex("#7C7C7C"));

            var tabbedButtonActive = new Style(typeof(Button));
            tabbedButtonActive.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Theme.Primary });
            tabbedButtonActive.Setters.Add(new Setter { Property = Button.TextColorProperty, Value = Color.White });
            tabbedButtonActive.Setters.Add(new Setter { Property = Button.CornerRadiusProperty, Value = 0 });
            tabbedButtonActive.Setters.Add(new Setter { Property = Button.FontSizeProperty, Value = 12d });
            tabbedButtonActive.Setters.Add(new Setter { Property = Button.PaddingProperty, Value = new Thickness(0d) });
            tabbedButtonActive.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(0d) });
            resources.Add("TabbedButtonActive", tabbedButtonActive);

            var tabbedButtonInactive = new Style(typeof(Button)) { BasedOn = tabbedButtonActive };
            tabbedButtonInactive.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.Transparent });
            tabbedButtonInactive.Setters.Add(new Setter { Property = Button.TextColorProperty, Value = Theme.Primary });
            resources.Add("TabbedButtonInactive", tabbedButtonInactive);

            var formSection = new Style(typeof(StackLayout));
            formSection.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = resources["FormSectionBackground"] });
            formSection.Setters.Add(new Setter { Property = Layout.PaddingProperty, Value = new Thickness(10d) });
            resources.Add("FormSection", formSection);

            var buttonStyle = new Style(typeof(Button));
            buttonStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Theme.PrimaryDark });
            buttonStyle.Setters.Add(new Setter { Property = Button.TextColorProperty, Value = Color.White });
            buttonStyle.Setters.Add(new Setter { Property = Button.PaddingProperty, Value = new Thickness(20d, 8d, 20d, 10d) });
            buttonStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Start });
            buttonStyle.Setters.Add(new Setter { Property = Button.FontSizeProperty, Value = 16d });
            resources.Add(buttonStyle);

            var awesomeButtonStyle = new Style(typeof(AwesomeButtonV5));
            awesomeButtonStyle.Setters.Add(new Setter { Property = Button.BorderColorProperty, Value = Color.Transparent });
            awesomeButtonStyle.Setters.Add(new Setter { Property = Button.BorderWidthProperty, Value = 0d });
            resources.Add(awesomeButtonStyle);

            var secondaryButton = new Style(typeof(Button));
            var secondaryButtonColor = new MaterialExtension { Color = MaterialColorEnum.Grey500 };
            secondaryButton.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = secondaryButtonColor.ProvideValue(null) });
            secondaryButton.Setters.Add(new Setter { Property = Button.TextColorProperty, Value = Color.White });
            resources.Add("SecondaryButton", secondaryButton);

            var title = new Style(typeof(Label));
            title.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = 18d });
            title.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Theme.PrimaryText });
            resources.Add("Title", title);

            var separator = new Style(typeof(BoxView));
            separator.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 1d });
            separator.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Theme.DividerColor });
            resources.Add("Separator", separator);

            var formSectionTitle = new Style(typeof(Label));
            formSectionTitle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = 20d });
            formSectionTitle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Theme.PrimaryText });
            resources.Add("FormSectionTitle", formSectionTitle);

            var secondary = new Style(typeof(Label));
            secondary.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Theme.SecondaryText });
            resources.Add("Secondary", secondary);

            var spanSecondary = new Style(typeof(Span));
            spanSecondary.Setters.Add(new Setter { Property = Span.TextColorProperty, Value = Theme.SecondaryText });
            resources.Add("SpanSecondary", spanSecondary);

            var noInfoLabel = new Style(typeof(Label));
            noInfoLabel.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Theme.NoInfoColor });
            noInfoLabel.Setters.Add(new Setter { Property = Label.FontAttributesProperty, Value = FontAttributes.Italic });
            resources.Add("NoInfoLabel", noInfoLabel);

            var infoSection = new Style(typeof(Label));
            infoSection.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = Device.GetNamedSize(NamedSize.Large, typeof(Label)) });
            infoSection.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Theme.Primary });
            resources.Add("InfoSection", infoSection);

            var entryTitle = new Style(typeof(Label));
            entryTitle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = Device.GetNamedSize(NamedSize.Large, typeof(Label)) });
            entryTitle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Theme.PrimaryDark });
            resources.Add("EntryTitle", entryTitle);

            var cellTitle = new Style(typeof(Label));
            cellTitle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = 18d });
            cellTitle.Setters.Add(new Setter { Property = Label.LineBreakModeProperty, Value = LineBreakMode.TailTruncation });
            cellTitle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = resources["CellNameColor"] });
            resources.Add("CellTitle", cellTitle);

            var spanTitle = new Style(typeof(Span));
            spanTitle.Setters.Add(new Setter { Property = Span.FontSizeProperty, Value = 18d });
            spanTitle.Setters.Add(new Setter { Property = Span.TextColorProperty, Value = resources["CellNameColor"] });
            resources.Add("SpanTitle", spanTitle);

            var formEntry = new Style(typeof(Entry));
            formEntry.Setters.Add(new Setter { Property = Entry.TextColorProperty, Value = Theme.SecondaryText });
            resources.Add("FormEntry", formEntry);

            var pageTitle = new Style(typeof(Label));
            pageTitle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Center });
            pageTitle.Setters.Add(new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Center });
            pageTitle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = 30d });
            pageTitle.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(0d, 0d, 0d, 10d) });
            pageTitle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Theme.PrimaryText });
            resources.Add("PageTitle", pageTitle);

            var pageSubTitle = new Style(typeof(Label));
            pageSubTitle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Center });
            pageSubTitle.Setters.Add(new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Center });
            pageSubTitle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = 20d });
            pageSubTitle.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(0d, 0d, 0d, 10d) });
            pageSubTitle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Theme.SecondaryText });
            resources.Add("PageSubTitle", pageSubTitle);

            var workInProgressFrame = new Style(typeof(Frame));
            workInProgressFrame.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Center });
            workInProgressFrame.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center });
            workInProgressFrame.Setters.Add(new Setter { Property = Frame.HasShadowProperty, Value = false });
            workInProgressFrame.Setters.Add(new Setter { Property = VisualElement.OpacityProperty, Value = 0.3 });
            workInProgressFrame.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Theme.PrimaryDark });
            resources.Add("WorkInProgressFrame", workInProgressFrame);

            var appointmentCellTemplate = new DataTemplate();
            var appointmentCellLoader = new AppointmentCellTemplateLoader();
            appointmentCellLoader.parentValues = new object[] { appointmentCellTemplate, resources, this };
            appointmentCellLoader.root = this;
            ((IDataTemplate)appointmentCellTemplate).LoadTemplate = appointmentCellLoader.LoadDataTemplate;
            resources.Add("AppointmentCellTemplate", appointmentCellTemplate);

            var appointmentFullDateCellTemplate = new DataTemplate();
            var appointmentFullDateCellLoader = new AppointmentFullDateCellTemplateLoader();
            appointmentFullDateCellLoader.parentValues = new object[] { appointmentFullDateCellTemplate, resources, this };
            appointmentFullDateCellLoader.root = this;
            ((IDataTemplate)appointmentFullDateCellTemplate).LoadTemplate = appointmentFullDateCellLoader.LoadDataTemplate;
            resources.Add("AppointmentFullDateCellTemplate", appointmentFullDateCellTemplate);

            var notificationCellTemplate = new DataTemplate();
            var notificationCellLoader = new NotificationCellTemplateLoader();
            notificationCellLoader.parentValues = new object[] { notificationCellTemplate, resources, this };
            notificationCellLoader.root = this;
            ((IDataTemplate)notificationCellTemplate).LoadTemplate = notificationCellLoader.LoadDataTemplate;
            resources.Add("NotificationCellTemplate", notificationCellTemplate);

            var queuePatientTemplate = new DataTemplate();
            var queuePatientLoader = new QueuePatientTemplateLoader();
            queuePatientLoader.parentValues = new object[] { queuePatientTemplate, resources, this };
            queuePatientLoader.root = this;
            ((IDataTemplate)queuePatientTemplate).LoadTemplate = queuePatientLoader.LoadDataTemplate;
            resources.Add("QueuePatientTemplate", queuePatientTemplate);
        }
    }
}
