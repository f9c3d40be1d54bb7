using System;

namespace Welrera.Retail.Common.Helper
{
    /// <summary>
    /// 我的可释放类型
    /// </summary>
    public interface IMyDispose : IDisposable
    {
        /// <summary>
        /// 是否已被释放
        /// </summary>
        bool Disposed { get;  }
        /// <summary>
        /// 释放时发生
        /// </summary>
        event EventHandler OnDisposed;
    }
}
