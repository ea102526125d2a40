using System;
using System.Collections.Generic;
using System.Linq;
using Mobile.Core.Views.AwesomeV5;

namespace Mobile.Core.Extensions
{
    public static class CoreExtensions
    {
        /// <summary>
        /// Keeps the digits only, and a leading "+" ("+33 6.12" gives "+33612"), so numbers written
        /// in different formats compare equal. Null stays null.
        /// </summary>
        public static string ToPhone(this string phone)
        {
            if (phone == null)
            {
                return null;
            }

            var digits = new string(phone.Where(c => c >= '0' && c <= '9').ToArray());
            return phone.TrimStart(' ', '(').StartsWith("+") ? "+" + digits : digits;
        }

        /// <summary>
        /// True when both hold the same elements, whatever their order or repeats; null elements
        /// are allowed.
        /// </summary>
        public static bool HasSameElements<T>(this IEnumerable<T> first, IEnumerable<T> second)
        {
            return new HashSet<T>(first).SetEquals(second);
        }

        public static DateTime ToUnspecified(this DateTime date)
        {
            return DateTime.SpecifyKind(date, DateTimeKind.Unspecified);
        }

        /// <summary>
        /// The start of the text, cut after maxLines lines or maxChars characters, whichever comes
        /// first, with the ellipsis appended. The whole text is returned when nothing is cut.
        /// </summary>
        public static string Insight(this string text, int maxChars, out bool truncated, int maxLines, string ellipsis)
        {
            var cut = string.Join("\n", (text ?? string.Empty).Split('\n').Take(maxLines));
            if (cut.Length > maxChars)
            {
                cut = cut.Substring(0, maxChars);
            }

            truncated = cut.Length < (text?.Length ?? 0);
            return truncated ? cut + ellipsis : text;
        }

        /// <summary>
        /// The glyphs of the given icon numbers, concatenated; unknown numbers are skipped.
        /// </summary>
        public static string IntToIcon(this IEnumerable<int> icons)
        {
            return new string((icons ?? Enumerable.Empty<int>()).Where(x => AwesomeV5.Icons.ContainsKey((AwesomeCharV5)x))
                                                                 .Select(x => AwesomeV5.Icons[(AwesomeCharV5)x])
                                                                 .ToArray());
        }
    }
}
