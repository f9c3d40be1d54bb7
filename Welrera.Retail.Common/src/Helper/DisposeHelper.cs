/*
 * Disposes objects on a best-effort basis. It first treats the object as a collection and disposes
 * each IDisposable element, then disposes the object itself if it is IDisposable, and it swallows
 * every Dispose exception. It returns the same reference, including null.
 */
using System.Collections.Generic;
using System.Collections;
using System;
using System.ComponentModel;

namespace Welrera.Retail.Common.Helper
{
    /// <summary>
    /// 处理dispose接口有关的帮助类
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public static class DisposeHelper
    {
        public static object TryDispose(this object obj)
        {
            if (obj == null) return obj;

            #region 释放集合中的每个Item
            if (obj is IEnumerable)
            {
                // An IList is iterated directly. Any other enumerable is first copied into a list
                // of its disposable elements, so disposal starts only after enumeration has
                // finished.
                IList items = obj as IList;
                if (items == null)
                {
                    items = new List<object>();
                    foreach (object item in obj as IEnumerable)
                    {
                        if (item is IDisposable) items.Add(item);
                    }
                }
                foreach (object item in items)
                {
                    if (item is IDisposable)
                    {
                        try
                        {
                            (item as IDisposable).Dispose();
                        }
                        catch
                        {
                        }
                    }

                }

            }
            #endregion
            #region 释放对象
            if (obj is IDisposable)
            {
                try
                {
                    (obj as IDisposable).Dispose();
                }
                catch
                {
                }
            }
            #endregion
            // Returning obj allows chaining, but the object is already disposed at this point.
            return obj;
        }
    }
}
