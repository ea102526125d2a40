using System;
using System.Collections.Generic;
using System.Linq;

namespace Mobile.Core.Views.AwesomeV5
{
    /// <summary>
    /// Font family of a glyph. Light is a Pro style; with the free fonts it draws as Regular.
    /// </summary>
    public enum AwesomeStyle
    {
        Solid,
        Regular,
        Light
    }

    public static class AwesomeV5
    {
        /// <summary>
        /// The glyph of every icon, aliases included.
        /// </summary>
        public static IDictionary<AwesomeCharV5, char> Icons { get; } = Enum.GetValues(typeof(AwesomeCharV5))
                                                                              .Cast<AwesomeCharV5>()
                                                                              .Distinct()
                                                                              .ToDictionary(x => x, x => (char)x);
    }
}
