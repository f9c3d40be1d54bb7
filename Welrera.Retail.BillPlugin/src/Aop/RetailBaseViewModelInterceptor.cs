/*
 * Blocks edits on a selected line by wrapping calls to RetailBaseViewModel through Castle
 * DynamicProxy. For each intercepted call, it looks for a method attribute whose text contains
 * "RetailChangeCheckAttribute". If the target's current row (SelectItem) is selected, it stops the
 * call and may show a tip. Methods without such an attribute, or calls made when no row is
 * selected, run normally.
 */
using Welrera.Retail.BillPlugin.ViewModel;
using Castle.DynamicProxy;
using System;
using System.Linq;
using System.Security.Cryptography.X509Certificates;

namespace Welrera.Retail.BillPlugin.Aop
{
    /// <summary>
    /// 退菜换菜功能中RetailBaseViewModel拦截器
    /// </summary>
    public class RetailBaseViewModelInterceptor : IInterceptor
    {
        /// <summary>
        /// 参数对象
        /// </summary>
        public object Param { get; set; }

        public void Intercept(IInvocation invocation)
        {
            var attrs = invocation.Method.GetCustomAttributes(false);
            var param = invocation.Arguments;
            // Methods with no attributes at all take this fast path straight to the target.
            if (attrs.Count() == 0)
            {
                invocation.Proceed();
                return;
            }

            foreach (var attr in attrs)
            {
                // The match is on the attribute object's ToString(), so any attribute whose type
                // name contains this text triggers the check.
                if (attr.ToString().Contains("RetailChangeCheckAttribute"))
                {
                    RetailBaseViewModel baseViewModel = invocation.InvocationTarget as RetailBaseViewModel;
                    if (baseViewModel.SelectItem != null && baseViewModel.SelectItem.IsSelected)
                    {
                        //提示信息
                        var info = string.Empty;
                        //SelectItem:表示当前行
                        //SelectedItem:表示选中的集合
                        if (param.Length > 1)
                        {
                            // The first argument names the property being edited, for example
                            // "单价", and picks the tip text.
                            switch (param[0].ToString())    //param[0]:表示要修改的属性
                            {
                                case "数量":
                                    info = string.Format("若要修改数量，请切换到换货调单界面操作！"); break;
                                case "单价":
                                    info = string.Format("换入商品的单价不允许修改！"); break;
                                case "折扣":
                                    info = string.Format("换入商品的折扣不允许修改！"); break;
                                case "折后单价":
                                    info = string.Format("换入商品的折后单价不允许修改！"); break;
                                default:
                                    info = "";
                                    break;
                            }
                            //非换货调单，不允许修改单价，折扣，数量
                            Common.Message.TipMessageManager.ShowMessage(string.Format(info));
                        }
                        // Returning without Proceed means the target method is not invoked for a
                        // selected row, whether or not a tip was shown.
                        return;
                    }
                }
            }
            invocation.Proceed();
        }
    }
}
