/*
 * Two WPF value converters turn integer order codes into display labels for bindings, and map
 * those labels back to codes when the binding writes back.
 */
using System;
using System.Windows;
using System.Windows.Data;
using Welrera.Retail.Entity.Enum;

namespace Welrera.Retail.BillPlugin.ViewModel
{
    [ValueConversion(typeof(int), typeof(string))]
    public class OrderSendTypeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            // The value must be a boxed int. Null or any other type fails this unboxing cast.
            int switchOn = (int)value;
            switch (switchOn)
            {
                case (int)OrderTypeEnum.StorePickedUp:
                    return "自提";
                case (int)OrderTypeEnum.StoreSend:
                    return "配送 ";
            }
            // Any code other than the two handled ones shows a fixed error label.
            return "发货类型出错";

        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Null becomes an empty string, which matches no case, so null and any unknown label
            // both return 0.
            switch ((value != null ? value.ToString() : null) ?? "")
            {
                case "自提":
                    return (int)OrderTypeEnum.StorePickedUp;
                case "配送":
                    return (int)OrderTypeEnum.StoreSend;
            }
            return 0;

        }

    }

    [ValueConversion(typeof(int), typeof(string))]
    public class OrderProcessStatusConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Same unboxing rule as the converter above: the value must be a boxed int.
            int switchOn = (int)value;
            switch (switchOn)
            {
                case (int)OrderNoticeEnum.NoDelivered:
                    return "待发货";
                case (int)OrderNoticeEnum.Delivered:
                    return "已发货";
            }
            // Unknown codes display nothing.
            return string.Empty;

        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            switch ((value != null ? value.ToString() : null) ?? "")
            {
                case "未发货":
                    return (int)OrderNoticeEnum.NoDelivered;
                case "已发货":
                    return (int)OrderNoticeEnum.Delivered;
            }
            // Unmatched or null text returns 0.
            return 0;
        }
    }
}
