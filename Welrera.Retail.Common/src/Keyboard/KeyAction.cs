using System;
using System.Windows;

namespace Welrera.Retail.Common.Keyboard
{
    /// <summary>
    /// 快捷键动作：按名称与 BF_Shortcut 中的功能对应
    /// </summary>
    public class KeyAction
    {
        /// <summary>
        /// 快捷键绑定的界面
        /// </summary>
        protected FrameworkElement view;

        public KeyAction()
        {
        }

        public KeyAction(FrameworkElement view)
        {
            this.view = view;
        }

        /// <summary>
        /// 功能名称，对应 BF_Shortcut.FunctionName
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 用户设置的快捷键
        /// </summary>
        public string Keys { get; set; }
        /// <summary>
        /// 默认快捷键
        /// </summary>
        public string DefaultKeys { get; set; }
        /// <summary>
        /// 按下快捷键时执行，参数为当前界面
        /// </summary>
        public Action<object> Action { get; set; }
        /// <summary>
        /// 带名称参数的动作，例如开单/退货切换
        /// </summary>
        public Action<string> ActionArgu { get; set; }
    }
}
