/*
 * Provides extension helpers that copy an object through a JSON round-trip, test for null, and
 * serialize with lower-cased property names, plus the two Json.NET helpers they use. DeepClone
 * serializes and then deserializes, so only what Json.NET writes and can read back survives the
 * copy. ToJson plugs LowercaseContractResolver into its serializer settings.
 */
using System;
using System.Linq;

namespace Welrera.Retail.Common
{
    using Newtonsoft.Json;
    using Newtonsoft.Json.Serialization;
    using Newtonsoft.Json.Linq;
    /// <summary>
    /// 对象扩展类
    /// </summary>
    public static class ObjectExtensions
    {
        /// <summary>
        /// 根据json对象克隆对象(防止C#中引用对象导致的对象内容修改)
        /// </summary>
        /// <returns></returns>
        public static T DeepClone<T>(this T @object)
        {
            // Any serialization or deserialization error is logged and swallowed, so the caller
            // gets default(T) instead of an exception; for reference types that is null.
            try
            {
                var jsonstring = JsonConvert.SerializeObject(@object);
                return JsonConvert.DeserializeObject<T>(jsonstring,new MinifiedNumArrayConverter());
            }
            catch (Exception ex)
            {
                Loger.WriteErrorLog("克隆对象出错",ex);
                return default(T);
            }

        }
        /// <summary>
        /// 当前对象是否为null
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="object"></param>
        /// <returns></returns>
        public static bool IsNull<T>(this T @object)
        {
            // object.Equals returns true for a null reference or a Nullable<T> without a value;
            // other value types box to a non-null object and return false.
            return object.Equals(@object, null);
        }

        /// <summary>
        /// 转换json对象
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="object"></param>
        /// <returns></returns>
        public static string ToJson<T>(this T @object)
        {
            // Each property name passes through LowercaseContractResolver, so StoreName is written
            // as "storename".
            return JsonConvert.SerializeObject(@object
                , new JsonSerializerSettings()
                {
                    ContractResolver = new LowercaseContractResolver()
                });
        }

        public class MinifiedNumArrayConverter : JsonConverter
        {
            /// <summary>
            /// Despite their names, these hold the scalar double and decimal types, and CanConvert
            /// compares against them exactly, so double? and decimal? are not matched.
            /// </summary>
            private Type dblArrayType = typeof(double);
            private Type decArrayType = typeof(decimal);

            /// <summary>
            /// Text is trimmed only when it has a decimal point: "3.0" becomes "3", "12.50" becomes
            /// "12.5", and "4.000" becomes "4" then "4". "100" stays whole, because trimming zeros
            /// without a point would give "1".
            /// </summary>
            private void dumpNumArray<T>(JsonWriter writer, T n)
            {
                var numStr = n.ToString();
                if (numStr.EndsWith(".0"))
                    writer.WriteRawValue(numStr.Substring(0, numStr.Length - 2));
                else if (numStr.Contains("."))
                    writer.WriteRawValue(numStr.TrimEnd('0').TrimEnd('.'));
                else
                    writer.WriteRawValue(numStr);
            }
            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {

                // The value is written between array brackets, so a decimal 1.50 comes out as
                // [1.5].
                writer.WriteStartArray();

                // Any other runtime type raises NotSupportedException.
                var numType = value.GetType();
                if (numType == dblArrayType)
                    this.dumpNumArray<double>(writer, (double)value);
                else if (numType == decArrayType)
                    this.dumpNumArray<decimal>(writer, (decimal)value);
                else
                    throw new NotSupportedException();

                writer.WriteEndArray();
            }

            public override bool CanConvert(Type objectType)
            {
                if (objectType == dblArrayType || objectType == decArrayType)
                    return true;
                return false;
            }

            /// <summary>
            /// With CanRead false, Json.NET does not call ReadJson and reads these values with its
            /// default handling.
            /// </summary>
            public override bool CanRead { get { return false; } }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                throw new NotSupportedException();
            }
        }

        public class LowercaseContractResolver : DefaultContractResolver
        {
            protected override string ResolvePropertyName(string propertyName)
            {
                return propertyName.ToLower();
            }
        }
    }
}
