/*
 * Keyboard action base that adds a target UI type field and a name hook over KeyAction, and passes
 * both constructors through to it.
 */
using System;
using System.Windows;
using GalaSoft.MvvmLight;
using Welrera.Retail.Common.Business;

namespace Welrera.Retail.Common.Keyboard
{
    public class BaseAction : KeyAction
    {
        /// <summary>
        /// 当前需要执行的ui
        /// </summary>
        public Type curUIType;
        public BaseAction()
            : base()
        { 
        }
        public BaseAction(FrameworkElement view)
            : base(view)
        { 
        }

        /// <summary>
        /// 获得快捷键动作名称
        /// </summary>
        /// <returns></returns>
        public virtual string GetActionName()
        {
            // The default name is empty, and subclasses override this to supply one.
            return string.Empty;
        }
    }
}
