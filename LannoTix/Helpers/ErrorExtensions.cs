using System;
using System.Collections.Generic;
using System.Linq;
using Mobile.Core.Helpers;
using Mobile.Core.Interfaces;

namespace LannoTix.Helpers
{
    public static class ErrorExtensions
    {
        /// <summary>
        /// Records the exception and where it happened with the registered tracker; nothing when
        /// none is registered.
        /// </summary>
        public static void TrackError(this Exception ex, Dictionary<string, string> properties)
        {
            string where = string.Join(", ", properties.Select(x => $"{x.Key}={x.Value}"));
            MobileUnity.Resolve<ITracker>()?.Send("Error", ex.GetType().Name, $"{where}: {ex.Message}");
        }
    }
}
