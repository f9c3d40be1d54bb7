/*
 * Contract for combo promotion plugins that are also Castle interceptors, rewrite a cashier line
 * list for one combo type and carry Gobindex between calls.
 */
using Welrera.Retail.Common;
using Welrera.Retail.Entity;
using Welrera.Retail.Entity.Enum;
using Castle.DynamicProxy;

namespace Welrera.Retail.Combo
{
    /// <summary>
    ///     满足套餐条件的返回商品列表
    /// </summary>
    public interface ICombo : IBusinessPlugin, IInterceptor
    {
        int Gobindex { get; set; }
        PTypeComboTypeEnum PromoType { get; }

        void OperateOrderPtype(PTypeComboEntity combo, System.Collections.Generic.IList<PtypeShowEntity> ptypeEntity);
    }
}
