using System;
using System.Windows.Media;

namespace Welrera.Retail.Common.Model
{
    /// <summary>
    /// 插件的功能项，显示为插件的功能按钮
    /// </summary>
    public class PluginFunc
    {
        /// <summary>
        /// 功能名称
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 按钮图标
        /// </summary>
        public ImageSource Icon { get; set; }
        /// <summary>
        /// 点击按钮时执行的动作
        /// </summary>
        public Action FuncAction { get; set; }
    }
}
