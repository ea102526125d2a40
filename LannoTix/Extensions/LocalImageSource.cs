/*
 * Loads images embedded as resources under the LannoTix.Images namespace, given only the file
 * name.
 */
using Xamarin.Forms;

namespace LannoTix.Extensions
{
    internal static class LocalImageSource
    {
        private const string ProjectName = "LannoTix.Images.";

        public static ImageSource FromFile(string filename)
        {
            return ImageSource.FromResource(ProjectName + filename);
        }


    }
}
