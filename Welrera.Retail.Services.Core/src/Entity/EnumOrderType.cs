namespace Welrera.Retail.Services.Core.Entity
{
    /// <summary>
    /// 订单类型（BF_Orders.OrderType）
    /// </summary>
    public enum EnumOrderType
    {
        /// <summary>
        /// 零售单
        /// </summary>
        SaleOrder = 12,
        /// <summary>
        /// 零售退货单
        /// </summary>
        SaleReturn = 13
    }
}
