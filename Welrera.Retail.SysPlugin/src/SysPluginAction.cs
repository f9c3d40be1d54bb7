/*
 * A keyboard action opens the settings screen as a popup. Each invocation builds a fresh MainNew
 * rather than reusing the view given to the base class and shows it at 800 by 650. When the
 * popup's callback runs, a RefreshPayDate message is sent.
 */
using Welrera.Retail.Common.Helper;
using Welrera.Retail.Common.Keyboard;
using Welrera.Retail.SysPlugin.View;
using Welrera.Retail.Common.Message;
using System;
using System.Windows;
namespace Welrera.Retail.SysPlugin
{
    public class SysPluginAction : BaseAction
    {
        public SysPluginAction(FrameworkElement view)
            : base(view)
        {
            Action = delegate(object parentUI)
            {
                view = new MainNew();
                PopWindowHelperNew.PopWindow(view, 800, 650, "系统设置", delegate(bool arg)  {
                    MessagerManager.SendMessage(new MainMessage(){ Type= MessageType.RefreshPayDate}); 
                });
            };
        }

        public override string GetActionName()
        {
            return "系统设置";
        }
    }
}
