using System;
using System.Windows;


namespace Welrera.Retail.Common.Controls
{
    /// <summary>
    /// 消息容器接口
    /// </summary>
    public interface IMessageWindow
    {

        /// <summary>
        /// 显示提示
        /// </summary>
        void Show();
        /// <summary>
        /// 容器内容
        /// </summary>
        UIElement Content { get; }
        /// <summary>
        /// 父容器
        /// </summary>
        Type ParentUI { get; set; }
        /// <summary>
        /// 用户操作取消
        /// </summary>
        bool Cancel();
    }
}
