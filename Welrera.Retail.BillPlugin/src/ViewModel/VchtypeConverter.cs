/*
 * WPF value converters that turn numeric bill type codes and audit state codes into Chinese
 * display labels and back. Unknown codes get fallback text in one direction and 0 in the other.
 */
using System;
using System.Windows.Data;


namespace Welrera.Retail.BillPlugin.ViewModel
{
    [ValueConversion(typeof(int), typeof(string))]
    public class VchtypeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The bound value must be a boxed int; any other type throws on this cast.
            int vchtype = (int)value;
            switch (vchtype)
            {
                case 12: return "零售汇总单";
                case 13: return "零售退货汇总单";

                case 126: return "入库单";
                case 139: return "出库单";
                case 198: return "计划出库单";
                case 199: return "计划入库单";
            }
            return "未知类型";
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Labels are trimmed before matching, so surrounding spaces are ignored; unknown text,
            // including the fallback label, returns 0.
            string vchtype = value.ToString().Trim();

            switch (vchtype)
            {
                case "零售汇总单": return 12;
                case "零售退货汇总单": return 13;
                case "入库单": return 126;
                case "出库单": return 139;
                case "计划出库单": return 198;
                case "计划入库单": return 199;
            }
            return 0;
        }
    }

    [ValueConversion(typeof(int), typeof(string))]
    public class AuditStateConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            int auditstate = (int)value;
            switch (auditstate)
            {
                case 0: return "未完成";
                case 1: return "已完成";
            }
            return "未知状态";
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string auditstate = value.ToString().Trim();

            switch (auditstate)
            {
                case "未完成": return 0;
                case "已完成": return 1;
            }
            // Unknown text maps to 0, the same code as 未完成, so an unrecognised label reads back as
            // unfinished.
            return 0;
        }
    }
}
