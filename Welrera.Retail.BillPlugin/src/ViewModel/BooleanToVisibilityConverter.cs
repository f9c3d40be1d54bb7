/*
 * Maps a boolean-like value to a WPF Visibility for bindings, with IsReversed inverting the test
 * and UseHidden choosing Hidden instead of Collapsed for the false case; ConvertBack undoes the
 * mapping.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media.Animation;

namespace Welrera.Retail.BillPlugin.ViewModel
{
    //这是个内建的转换器，只是我把它拿出来自己写了一遍，方便自己改
    public sealed class BooleanToVisibilityConverter : IValueConverter
    {
        public bool IsReversed { get; set; }
        public bool UseHidden { get; set; }
        #region IValueConverter Members
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null source and the text "visible" in any letter case both show the element before
            // any boolean conversion is tried.
            if (value == null) return Visibility.Visible;

            if (value.ToString().ToLower() == "visible")
            {
                return Visibility.Visible;
            }

            //value值为布尔型，这一步很关键
            bool input = System.Convert.ToBoolean(value, System.Globalization.CultureInfo.InvariantCulture);

            if (IsReversed)
            {
                input = !input;
            }
            if (input)
            {
                return Visibility.Visible;
            }
            else
            {
                // Example: true with IsReversed set becomes false, so the result is Collapsed, or
                // Hidden when UseHidden is set.
                return UseHidden ? Visibility.Hidden : Visibility.Collapsed;
            }
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Visibility visibility = (Visibility)value;
            // Hidden and Collapsed both read back as false, or as true when reversed.
            return IsReversed ? visibility != Visibility.Visible : visibility == Visibility.Visible;
        }
        #endregion
    }
}
