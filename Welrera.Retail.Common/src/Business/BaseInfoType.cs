/*
 * Names the base-information screens; values run from zero in declared order.
 */
namespace Welrera.Retail.Common.Business
{
    /// <summary>
    /// 基础资料界面
    /// </summary>
    public enum BaseInfoType
    {
        Stock,
        Department,
        EShop,
        Atype,
        Employee,
        Btype,
        Ptype,
        Store,
        VipUserCard
    }
}
