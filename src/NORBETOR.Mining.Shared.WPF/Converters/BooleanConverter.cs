using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;

namespace NORBETOR.Mining.Shared.WPF.Converters
{
    /// <summary>
    /// Converts true to one value and anything else to another; back, only the true value gives
    /// true.
    /// </summary>
    public class BooleanConverter<T> : IValueConverter
    {
        public BooleanConverter(T trueValue, T falseValue)
        {
            True = trueValue;
            False = falseValue;
        }

        public T True { get; set; }

        public T False { get; set; }

        public virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool boolValue && boolValue ? True : False;
        }

        public virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is T typedValue && EqualityComparer<T>.Default.Equals(typedValue, True);
        }
    }
}
