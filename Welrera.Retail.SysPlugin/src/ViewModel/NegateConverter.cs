/*
 * Inverts a bool in a data binding in both directions, since negation undoes itself. Any value
 * that is not a bool passes through unchanged.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Welrera.Retail.SysPlugin.ViewModel
{
    public class NegateConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is bool)
            {
                return !(bool)value;
            }
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Convert(value, targetType, parameter, culture);
        }
    }
}
