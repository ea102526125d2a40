using Mobile.Core.Views.AwesomeV5;

namespace Mobile.Forms.Core.Views.MarkupExtensions
{
    /// <summary>
    /// Icons that XAML names through x:Static.
    /// </summary>
    public static class AwesomeIconV5Name
    {
        public const AwesomeCharV5 Play = AwesomeCharV5.Play;
    }
}
