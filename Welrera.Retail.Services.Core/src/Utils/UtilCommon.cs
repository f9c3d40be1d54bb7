/*
 * Splits a list into consecutive groups of GroupSize items. The group size is read from the
 * groupsize app setting on first access and then cached.
 */
using System.Collections.Generic;
using System.Linq;
using System.Configuration;

namespace Welrera.Retail.Services.Core.Utils
{
    public class UtilCommon
    {
        static int _groupSize = 0;
        /// <summary>
        /// 数据分组大小
        /// </summary>
        public static int GroupSize { 
            get 
            {
                if (_groupSize > 0) return _groupSize;
                else
                {
                    string size = ConfigurationManager.AppSettings["groupsize"];
                    _groupSize = 400;
                    if (!string.IsNullOrEmpty(size))
                    {
                        // A missing, empty or non-numeric setting gives 400; the reset is needed
                        // because a failed TryParse writes 0. A parsed value of 0 or less isn't
                        // cached, so the setting is read again on the next access.
                        if (!int.TryParse(size, out _groupSize))
                        {
                            _groupSize = 400;
                        }
                    }
                    return _groupSize;
                }
            }
            private set { } 
        }

        /// <summary>
        /// 创建BF队列数据
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="data"></param>
        /// <returns></returns>
        public static IList<IList<T>> CreateGroup<T>(IList<T> data)
        {
            List<IList<T>> list = new List<IList<T>>();
            for (int index = 0; index < data.Count; index++)
            {
                // A new group starts at every multiple of GroupSize: with 400, a list of 950 items
                // gives groups of 400, 400 and 150, and an empty list gives no groups.
                if (index % GroupSize == 0)
                    list.Add(new List<T>());
                list.Last().Add(data[index]);
            }
            return list;
        }
    }
}
