using System;
using System.Globalization;

namespace Mobile.Forms.Core.Converters
{
    /// <summary>
    /// Writes a date in French whatever the machine's culture, as every screen is in French. A
    /// format given as converter parameter replaces the converter's own. Anything but a date gives
    /// no text.
    /// </summary>
    public abstract class DateTextConverter : ConverterBase
    {
        private static readonly CultureInfo French = new CultureInfo("fr-FR");

        protected DateTextConverter(string format, bool upper)
            : base((v, p) => v is DateTime date ? Text(date.ToString(p as string ?? format, French), upper) : null)
        {
        }

        private static string Text(string text, bool upper)
        {
            return upper && text.Length > 0 ? char.ToUpper(text[0], French) + text.Substring(1) : text;
        }
    }

    public class ShortDateConverter : DateTextConverter
    {
        public ShortDateConverter() : base("dd/MM/yyyy", false)
        {
        }
    }

    public class DateConverter : DateTextConverter
    {
        public DateConverter() : base("dd/MM HH:mm", false)
        {
        }
    }

    public class LongDateConverter : DateTextConverter
    {
        public LongDateConverter() : base("dddd d MMMM", false)
        {
        }
    }

    public class LongDateUpperConverter : DateTextConverter
    {
        public LongDateUpperConverter() : base("dddd d MMMM", true)
        {
        }
    }

    public class LongFullDateUpperConverter : DateTextConverter
    {
        public LongFullDateUpperConverter() : base("dddd d MMMM à H:mm", true)
        {
        }
    }

    public class LogDateConverter : DateTextConverter
    {
        public LogDateConverter() : base("dd/MM/yyyy HH:mm:ss", false)
        {
        }
    }

    public class DateFormatUpperConverter : DateTextConverter
    {
        public DateFormatUpperConverter() : base("D", true)
        {
        }
    }

    /// <summary>
    /// A duration, as a TimeSpan or a number of seconds, as "m:ss" or "h:mm:ss".
    /// </summary>
    public class DurationConverter : ConverterBase
    {
        public DurationConverter() : base((v, p) =>
        {
            if (v == null)
                return null;
            var time = v as TimeSpan? ?? TimeSpan.FromSeconds(System.Convert.ToDouble(v, CultureInfo.InvariantCulture));
            return time.ToString(time.TotalHours >= 1 ? @"h\:mm\:ss" : @"m\:ss");
        })
        {
        }
    }
}
