/*
 * Rewrites key-combination text for display by replacing an enum member name found in it with that
 * member's Description, so "Control+S" becomes "Ctrl+S". Text with no known name is returned as it
 * is. The conversion is one-way, since ConvertBack throws.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Windows.Data;

namespace Welrera.Retail.SysPlugin.ViewModel
{
    [ValueConversion(typeof(string), typeof(string))]
    public class KeyboradKeysConvert : IValueConverter
    {
        object IValueConverter.Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            FieldInfo[] fields = typeof(KeyboradKeysConvert.KeyboradEnum).GetFields();
            foreach (FieldInfo fieldInfo in fields)
            {
                // A null value throws here. A value with no known name converts to itself.
                if (value.ToString().Contains(fieldInfo.Name))
                {
                    object[] customAttributes = fieldInfo.GetCustomAttributes(typeof(DescriptionAttribute), false);
                    if (customAttributes.Length == 0)
                        return fieldInfo.ToString();
                    var descriptionAttribute = (DescriptionAttribute)customAttributes[0];
                    // Only the first member found in the text is replaced, because the loop
                    // returns right after it.
                    return value.ToString().Replace(fieldInfo.Name, descriptionAttribute.Description);
                }
            }
            return value.ToString();
        }

        object IValueConverter.ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new Exception("");
        }

        /// <summary>
        /// Each member's name is the text searched for, and its Description is the text shown in
        /// its place.
        /// </summary>
        public enum KeyboradEnum
        {
            [Description("Ctrl")]
            Control,
            [Description("Esc")]
            Escape,
        }
    }
}
