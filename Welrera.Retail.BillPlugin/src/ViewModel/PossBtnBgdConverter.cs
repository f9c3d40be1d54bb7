/*
 * A WPF converter that picks a solid background brush for a bound button from an integer status
 * code.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace Welrera.Retail.BillPlugin.ViewModel
{
    [ValueConversion(typeof(int), typeof(SolidColorBrush))]
    public class PossBtnBgdConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The value must be a boxed int.
            int switchOn = (int)value;

            switch (switchOn)
            {
                case 0:
                    return new SolidColorBrush(Color.FromArgb(255, 250, 205, 145));
                case 7:
                    return new SolidColorBrush(Color.FromArgb(255, 11, 171, 80));
                case 8:
                     return new SolidColorBrush(Color.FromArgb(255, 230, 17, 17));
            }
            // Codes other than 0, 7 and 8 return an empty string instead of a brush.
            return string.Empty;
        }
        public object ConvertBack(object value, Type targetType, object parameter,

            System.Globalization.CultureInfo culture)
        {

            // The converter is one-way only, and writing back throws.
            throw new NotSupportedException();
        }
    }

}
