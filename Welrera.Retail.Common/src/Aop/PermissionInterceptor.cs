/*
 * Guards intercepted method calls using the attributes declared directly on the method. The call
 * reaches its target only if every attribute passes CheckAttributes. Checking stops at the first
 * failing attribute. A denied call is not proceeded, and the user has already been shown a
 * message.
 */
using Castle.DynamicProxy;
using System;
using System.Linq;
using Welrera.Retail.Common.Attributes;
using Welrera.Retail.Common.Helper;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Common.Message;

namespace Welrera.Retail.Common.Aop
{
    public class PermissionInterceptor:IInterceptor
    {
        private IInvocation inv
        {
            get;
            set;
        }
        private delegate bool CheckPass();
        public void Intercept(IInvocation invocation)
        {
            bool result = true;
            inv = invocation;
            object[] targetAttributes = invocation.Method.GetCustomAttributes(false);           
            if (targetAttributes.Count() > 0)
            {
                foreach (object attr in targetAttributes)
                {
                    result = CheckAttributes(attr);
                    if (!result) break;
                }                
            }            
            if (result)
            {
                invocation.Proceed();
            }
        }

        private bool CheckAttributes(object attr)
        {            
            bool result = true;
            // Types are compared exactly, so NeedPasswordAttribute passes with no check, and any
            // attribute of another type also passes, including a subclass.
            if (attr.GetType() == typeof(NeedPasswordAttribute))
            {                
                return true;
            }
            if (attr.GetType() == typeof(NeedPermissionAttribute))
            {                
                string pers = attr.GetType().GetProperty("Permissions").GetValue(attr,null).ToString();
                string action = attr.GetType().GetProperty("Action").GetValue(attr, null).ToString();
                // Codes are comma-separated integers: "2159,2167" checks 2159 and then 2167 for
                // the current user and company, stopping at the first one denied. An empty string
                // skips the loop, and a non-numeric item makes Convert.ToInt32 throw.
                var arrPer = pers.Split(',');
                if (arrPer != null && pers.Count() > 0)
                {
                    foreach (var item in arrPer)
                    {
                        int p = Convert.ToInt32(item);
                        bool ret = PermissionHelper.IsHasPermission(CurrentAuthHelper.CurrentUser.UserID, CurrentAuthHelper.CurrentUser.CompanyID, p);
                        if (!ret)
                        {
                            TipMessageManager.ShowMessage(string.Format("您没有操作{0}的权限！", action));
                            result = false;
                            break;
                        }
                    }
                }
            }
            return result;
        }
    }
}
