/*
 * Converters that turn bound values into visibility booleans, item counts, colours and a top
 * margin, each a lambda passed to ConverterBase.
 */
using System.Collections;
using System.Globalization;
using Xamarin.Forms;

namespace Mobile.Forms.Core.Converters
{
    public class EmptyStringToCollapseConverter : ConverterBase
    {
        /// <summary>
        /// Null, whitespace-only text or a value that is not a string counts as empty and gives
        /// false, which hides the target.
        /// </summary>
        public EmptyStringToCollapseConverter() : base((v, p) => !string.IsNullOrWhiteSpace(v as string))
        {
        }
    }

    public class NullToCollapseConverter : ConverterBase
    {
        public NullToCollapseConverter() : base((v, p) => v != null)
        {
        }
    }

    public class NullToVisibleConverter : ConverterBase
    {
        /// <summary>
        /// True only for null, the opposite of NullToCollapseConverter.
        /// </summary>
        public NullToVisibleConverter() : base((v, p) => v == null)
        {
        }
    }

    public class EmptyListToCollapseConverter : ConverterBase
    {
        /// <summary>
        /// Shares Count, so null or a value that is not a list counts as zero and hides the target.
        /// </summary>
        public EmptyListToCollapseConverter() : base((v, p) => ListCountConverter.Count(v) > 0)
        {
        }
    }

    public class EmptyListToVisibleConverter : ConverterBase
    {
        public EmptyListToVisibleConverter() : base((v, p) => ListCountConverter.Count(v) == 0)
        {
        }
    }

    /// <summary>
    /// The number of items of a list; no list counts as empty.
    /// </summary>
    public class ListCountConverter : ConverterBase
    {
        public ListCountConverter() : base((v, p) => Count(v))
        {
        }

        internal static int Count(object value)
        {
            // An ICollection gives its Count directly; any other sequence is walked once to count
            // its items, which uses up an enumerable that can only be read once.
            if (value is ICollection collection)
                return collection.Count;
            var count = 0;
            if (value is IEnumerable items)
                foreach (var _ in items)
                    count++;
            return count;
        }
    }

    public class HexToColorConverter : ConverterBase
    {
        /// <summary>
        /// A value that is not a string gives Color.Default.
        /// </summary>
        public HexToColorConverter() : base((v, p) => v is string hex ? Color.FromHex(hex) : Color.Default)
        {
        }
    }

    public class HeightToHalfTopThicknessConverter : ConverterBase
    {
        /// <summary>
        /// Example: a height of 40 gives a top margin of 20, and null gives 0.
        /// </summary>
        public HeightToHalfTopThicknessConverter()
            : base((v, p) => new Thickness(0, System.Convert.ToDouble(v ?? 0d, CultureInfo.InvariantCulture) / 2, 0, 0))
        {
        }
    }
}
