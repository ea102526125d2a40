using Xamarin.Forms;

namespace LannoTix.Views.UserControls
{
    /// <summary>
    /// The app's colours for code and {x:Static}. SecondaryText and CellSubTitleColor equal the
    /// SecondaryTextColor and CellSubTitleColor resources of AppWpf, so styles and cells agree.
    /// </summary>
    public static class Theme
    {
        public static readonly Color Primary = Color.FromHex("#1976D2");
        public static readonly Color PrimaryDark = Color.FromHex("#0D47A1");
        public static readonly Color Accent = Color.FromHex("#FF9800");
        public static readonly Color PrimaryText = Color.FromHex("#212121");
        public static readonly Color SecondaryText = Color.FromHex("#9DA7B2");
        public static readonly Color DividerColor = Color.FromHex("#BDBDBD");
        public static readonly Color NoInfoColor = Color.FromHex("#9E9E9E");
        public static readonly Color CellBackgroundColor = Color.White;
        public static readonly Color CellForegroundColor = Color.FromHex("#303030");
        public static readonly Color CellSubTitleColor = Color.FromHex("#7C7C7C");
    }
}
