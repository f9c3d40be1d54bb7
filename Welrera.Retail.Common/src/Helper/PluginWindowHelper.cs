/*
 * Keeps a name-to-type registry filled by Regist. Show builds an instance of the registered type
 * and sends it with a title to the main view as a message.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Welrera.Retail.Common.Message;

namespace Welrera.Retail.Common.Helper
{
    /// <summary>
    /// 插件登记自己的窗口类型，其他地方按名称打开
    /// </summary>
    public static class PluginWindowHelper
    {
        private static readonly Dictionary<string, Type> windowTypes = new Dictionary<string, Type>();

        /// <summary>
        /// 登记窗口类型
        /// </summary>
        public static void Regist(string name, Type type)
        {
            // Registering a name again replaces the earlier type rather than throwing.
            windowTypes[name] = type;
        }

        /// <summary>
        /// 创建登记的窗口，通过 MainMessage{Type, Sender=ChangeViewEntity} 交给主界面显示；
        /// param 不为 null 时作为窗口构造函数的参数
        /// </summary>
        public static void Show(string name, string title, MessageType type = MessageType.LoadPlugin, object param = null)
        {
            Type viewType;
            if (!windowTypes.TryGetValue(name, out viewType))
            {
                Loger.WriteErrorLog("未登记的窗口：" + name);
                return;
            }
            // param is passed as the single constructor argument, and the type must be a
            // FrameworkElement or the cast throws.
            var view = (FrameworkElement)(param == null ? Activator.CreateInstance(viewType) : Activator.CreateInstance(viewType, param));
            MessagerManager.SendMessage(new MainMessage { Type = type, Sender = new ChangeViewEntity { Name = title, View = view } });
        }
    }
}
