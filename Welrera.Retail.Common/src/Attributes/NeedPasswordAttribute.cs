/*
 * Marker attribute with no data; PermissionInterceptor lets it pass without any check.
 */
using System;

namespace Welrera.Retail.Common.Attributes
{
    public class NeedPasswordAttribute:Attribute
    {
        public NeedPasswordAttribute()
        : base()
        {

        }
    }
}
