/*
 * Three read-only converters in which anything but a true bool counts as false: one negates the
 * value, and two write it as Oui or Non, the second with the opposite mapping.
 */
namespace Mobile.Forms.Core.Converters
{
    public class InverseBoolConverter : ConverterBase
    {
        public InverseBoolConverter() : base((v, p) => !(v is bool b && b))
        {
        }
    }

    public class BoolToStringConverter : ConverterBase
    {
        public BoolToStringConverter() : base((v, p) => v is bool b && b ? "Oui" : "Non")
        {
        }
    }

    public class InverseBoolToStringConverter : ConverterBase
    {
        public InverseBoolToStringConverter() : base((v, p) => v is bool b && b ? "Non" : "Oui")
        {
        }
    }
}
