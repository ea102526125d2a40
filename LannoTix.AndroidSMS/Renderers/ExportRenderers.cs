using LannoTix.AndroidSMS.Renderers;
using LannoTix.Views.Layout;
using LannoTix.Views.Renderers;
using Xamarin.Forms;

[assembly: ExportRenderer(typeof(Button), typeof(DroidButtonRenderer))]
[assembly: ExportRenderer(typeof(CustomEntry), typeof(CustomEntryRenderer))]
[assembly: ExportRenderer(typeof(Editor), typeof(ScrollEditorRenderer))]
[assembly: ExportRenderer(typeof(SwipeDateLayout), typeof(SwipeLayoutRenderer))]
[assembly: ExportRenderer(typeof(Switch), typeof(CustomSwitchRenderer))]
