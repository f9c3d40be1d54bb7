/*
 * Holds a comma-separated string of numeric permission codes and an action label, which
 * PermissionInterceptor reads through the two properties.
 */
using System;

namespace Welrera.Retail.Common.Attributes
{
    public class NeedPermissionAttribute : System.Attribute
    {
        public string _permissions;
        public string _action;
        public string Permissions
        {
            get { return _permissions; }
        }
        public string Action
        {
            get { return _action; }
        }
        public NeedPermissionAttribute(string per,string action)
        {
            _permissions = per;
            _action = action;
        }
    }
}
