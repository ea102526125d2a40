using System;
using System.Globalization;
using Xamarin.Forms;

namespace Mobile.Forms.Core.Converters
{
    /// <summary>
    /// Base of the converters: each one is a function of the bound value and the converter
    /// parameter. The bindings that use them only read, so converting back is not supported.
    /// </summary>
    public abstract class ConverterBase : IValueConverter
    {
        private readonly Func<object, object, object> _convert;

        protected ConverterBase(Func<object, object, object> convert)
        {
            _convert = convert;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return _convert(value, parameter);
        }

        public virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
