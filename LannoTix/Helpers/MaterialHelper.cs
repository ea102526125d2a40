/*
 * Maps palette enum values to hex colour strings and, through those strings, to Xamarin.Forms
 * colours. Both lookups read one table, because EnumToColor goes through EnumToString, so an entry
 * added there serves both.
 */
using System.Collections.Generic;
using Mobile.Core.Views.Materials;
using Xamarin.Forms;

namespace LannoTix.Helpers
{
    /// <summary>
    /// Material palette hex values; Ice, Metal and Shade300 are the app's own greys (Ice and
    /// Shade300 dark enough for text on white and for white text).
    /// </summary>
    public static class MaterialHelper
    {
        /// <summary>
        /// Holds only the listed enum values; any other value of the enum has no entry here.
        /// </summary>
        private static readonly Dictionary<MaterialColorEnum, string> Colors = new Dictionary<MaterialColorEnum, string>
        {
            { MaterialColorEnum.Red500, "#F44336" },
            { MaterialColorEnum.Blue50, "#E3F2FD" },
            { MaterialColorEnum.Blue200, "#90CAF9" },
            { MaterialColorEnum.Blue300, "#64B5F6" },
            { MaterialColorEnum.Blue500, "#2196F3" },
            { MaterialColorEnum.Blue700, "#1976D2" },
            { MaterialColorEnum.Blue900, "#0D47A1" },
            { MaterialColorEnum.Green500, "#4CAF50" },
            { MaterialColorEnum.LightGreen700, "#689F38" },
            { MaterialColorEnum.Orange500, "#FF9800" },
            { MaterialColorEnum.Grey300, "#E0E0E0" },
            { MaterialColorEnum.Grey400, "#BDBDBD" },
            { MaterialColorEnum.Grey500, "#9E9E9E" },
            { MaterialColorEnum.Grey600, "#757575" },
            { MaterialColorEnum.BLUE_GREY_200, "#B0BEC5" },
            { MaterialColorEnum.BLUE_GREY_300, "#90A4AE" },
            { MaterialColorEnum.BLUE_GREY_400, "#78909C" },
            { MaterialColorEnum.BLUE_GREY_500, "#607D8B" },
            { MaterialColorEnum.Black, "#000000" },
            { MaterialColorEnum.White, "#FFFFFF" },
            { MaterialColorEnum.Ice, "#4E6A7A" },
            { MaterialColorEnum.Metal, "#8A96A3" },
            { MaterialColorEnum.Shade300, "#455A64" },
        };

        public static string EnumToString(MaterialColorEnum color)
        {
            // An enum value that is not in the table throws KeyNotFoundException instead of
            // falling back to a default colour.
            return Colors[color];
        }

        /// <summary>
        /// As an extension method, it lets callers write MaterialColorEnum.Red500.EnumToColor().
        /// </summary>
        public static Color EnumToColor(this MaterialColorEnum color)
        {
            // For example, Blue500 gives "#2196F3", which Color.FromHex reads as opaque red 33,
            // green 150 and blue 243.
            return Color.FromHex(EnumToString(color));
        }
    }
}
