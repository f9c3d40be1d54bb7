/*
 * Reads DescriptionAttribute text from enum fields by reflection, either as a value-to-text map
 * for a whole enum type or as the text for one value.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;

namespace Welrera.Retail.Common.Helper
{
    /// <summary>
    /// 枚举帮助类
    /// </summary>
    public static class EnumHelper
    {
        /// <summary>
        /// 获取描述
        /// </summary>
        /// <param name="enumType">枚举类型</param>
        /// <returns></returns>
        public static IDictionary<int, string> GetEnumDescription(System.Type enumType)
        {
            var EnumValueDescription = new Dictionary<int, string>();
            // Only members that carry a DescriptionAttribute end up in the map. Keys are the
            // numeric values from Convert.ToInt32, so a value outside int range would throw.
            foreach (var obj in System.Enum.GetValues(enumType))
            {
                var typefield = obj.GetType().GetField(obj.ToString());
                object[] attrArray = typefield.GetCustomAttributes(typeof(DescriptionAttribute), true);
                if (attrArray != null && attrArray.Length > 0)
                {
                    DescriptionAttribute attr = attrArray[0] as DescriptionAttribute;
                    EnumValueDescription.Add(Convert.ToInt32(obj), attr.Description);
                }
            }
            return EnumValueDescription;
        }

        /// <summary>
        /// 取枚举的描述
        /// </summary>
        /// <param name="enumSubitem">枚举项</param>
        /// <returns></returns>
        public static string GetEnumDescription(this object enumSubitem)
        {
            // Throws InvalidCastException when the argument is not an enum. The cast does not
            // change the stored object.
            enumSubitem = (Enum)enumSubitem;
            string strValue = enumSubitem.ToString();

            // Looks up the field by its ToString name. An undefined value such as 99, or a
            // combined flags value such as "A, B", has no such field and returns the fallback text
            // below.
            FieldInfo fieldinfo = enumSubitem.GetType().GetField(strValue);
            if (fieldinfo != null)
            {
                object[] objs = fieldinfo.GetCustomAttributes(typeof(DescriptionAttribute), false);
                if (objs == null || objs.Length == 0)
                {
                    return strValue;
                }
                else
                {
                    DescriptionAttribute da = (DescriptionAttribute)objs[0];
                    return da.Description;
                }
            }
            else
            {
                return "不限";
            }

        }

    }


}
