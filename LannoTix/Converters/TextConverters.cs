/*
 * Value converters that turn booleans, SMS types, upload statuses, slot lists and byte sizes into
 * French labels or icons. Each one hands ConverterBase a lambda that takes the value and the
 * parameter; none of them reads the parameter.
 */
using System.Collections.Generic;
using System.Globalization;
using LannoTix.Models.Db;
using LannoTix.Models.Enums;
using Mobile.Core.Extensions;
using Mobile.Core.Views.AwesomeV5;
using Mobile.Forms.Core.Converters;

namespace LannoTix.Converters
{
    public class BoolToAuthorizedConverter : BoolConverter
    {
        /// <summary>
        /// True gives "Autorisé"; false, null or any non-bool value gives "Refusé".
        /// </summary>
        public BoolToAuthorizedConverter() : base("Autorisé", "Refusé")
        {
        }
    }

    /// <summary>
    /// The icon of the home tile that sends that kind of SMS.
    /// </summary>
    public class SmsLogTypeToIconConverter : ConverterBase
    {
        public SmsLogTypeToIconConverter() : base((v, p) =>
        {
            // A value that is not an SmsType becomes null here and falls through to the Comments
            // icon.
            switch (v as SmsType?)
            {
                case SmsType.Reminder: return AwesomeCharV5.Bell;
                case SmsType.Summary: return AwesomeCharV5.ListAlt;
                case SmsType.ByDay: return AwesomeCharV5.CalendarCheck;
                default: return AwesomeCharV5.Comments;
            }
        })
        {
        }
    }

    public class UploadStatusConverter : ConverterBase
    {
        /// <summary>
        /// Indexed by the UploadStatus number, so this order must follow the enum's values; a
        /// number outside 0 to 3 throws.
        /// </summary>
        private static readonly string[] Labels = { "En attente", "En cours d'envoi", "Envoyé", "Échec" };

        public UploadStatusConverter() : base((v, p) => v is UploadStatus status ? Labels[(int)status] : null)
        {
        }
    }

    public class IntToSlotIconsConverter : ConverterBase
    {
        public IntToSlotIconsConverter() : base((v, p) => (v as IEnumerable<int>).IntToIcon())
        {
        }
    }

    /// <summary>
    /// A size in bytes in French units, e.g. "1,2 Mo".
    /// </summary>
    public class SizeToStringConverter : ConverterBase
    {
        private static readonly string[] Units = { "o", "Ko", "Mo", "Go" };

        public SizeToStringConverter() : base((v, p) =>
        {
            // Null counts as zero, giving "0 o". Dividing by 1024 stops at Go: 1258291 becomes
            // 1228.8 and then 1.2, shown as "1,2 Mo", while 5 × 1024⁴ bytes shows as "5120 Go".
            var size = System.Convert.ToDouble(v ?? 0, CultureInfo.InvariantCulture);
            var unit = 0;
            for (; size >= 1024 && unit < Units.Length - 1; unit++)
                size /= 1024;
            return size.ToString("0.#", new CultureInfo("fr-FR")) + " " + Units[unit];
        })
        {
        }
    }
}
