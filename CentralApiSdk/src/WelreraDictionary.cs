/*
 * String-to-string dictionary used to assemble request parameters. Its Add overloads turn values
 * into text and drop null or empty keys and values. They overwrite an existing key instead of
 * throwing as Dictionary.Add does. AddAll sends each entry of another dictionary through the same
 * filter.
 */
namespace CentralApiSdk
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    ///     继承字典
    /// </summary>
    public class WelreraDictionary : Dictionary<string, string>
    {
        public WelreraDictionary()
        {
        }

        /// <summary>
        /// The copy constructor takes entries as they are, without the null and empty filtering.
        /// </summary>
        public WelreraDictionary(IDictionary<string, string> dictionary) : base(dictionary)
        {
        }

        /// <summary>
        /// Converts by runtime type: DateTime uses DATE_TIME_FORMAT, bool becomes lowercase, and
        /// other values use ToString; for example 5 becomes "5" and true becomes "true".
        /// </summary>
        public void Add(string key, object value)
        {
            string val;
            if (value == null)
            {
                val = null;
            }
            else if (value is string)
            {
                val = (string) value;
            }
            else if (value is DateTime?)
            {
                val = (value as DateTime?).Value.ToString(Constants.DATE_TIME_FORMAT);
            }
            else if (value is int?)
            {
                val = (value as int?).Value.ToString();
            }
            else if (value is long?)
            {
                val = (value as long?).Value.ToString();
            }
            else if (value is double?)
            {
                val = (value as double?).Value.ToString();
            }
            else if (value is bool?)
            {
                val = (value as bool?).Value.ToString().ToLower();
            }
            else
            {
                val = value.ToString();
            }
            Add(key, val);
        }

        /// <summary>
        /// 自定义扩展Add
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void Add(string key, string value)
        {
            if (!string.IsNullOrEmpty(key) && !string.IsNullOrEmpty(value))
            {
                this[key] = value;
            }
        }
        /// <summary>
        /// 添加所有
        /// </summary>
        /// <param name="dict"></param>
        public void AddAll(IDictionary<string, string> dict)
        {
            // A null or empty dict is a no-op.
            if (dict != null && dict.Count > 0)
            {
                var it = dict.GetEnumerator();
                while (it.MoveNext())
                {
                    var item = it.Current;
                    Add(item.Key, item.Value);
                }
            }
        }
    }
}
