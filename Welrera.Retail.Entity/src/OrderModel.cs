using Welrera.Retail.Entity;

namespace Welrera.Retail.Entity
{
    /// <summary>
    /// 交班报表实体
    /// </summary>
    public class OrderModel
    {
        /// <summary>
        /// 现金结账金额
        /// </summary>
        public decimal CashTotal { get; set; }
        /// <summary>
        /// 零售营业额
        /// </summary>
        public decimal SaleTotal { get; set; }
        /// <summary>
        /// 零售单数
        /// </summary>
        public int SaleCount { get; set; }
        /// <summary>
        /// 优惠金额
        /// </summary>
        public decimal Privileges { get; set; }
        /// <summary>
        /// 总应收
        /// </summary>
        public decimal AllSaleTotal { get; set; }
        /// <summary>
        /// 总单数
        /// </summary>
        public int AllSaleCount { get; set; }
        /// <summary>
        /// 退货金额
        /// </summary>
        public decimal ReturnTotal { get; set; }
        /// <summary>
        /// 退货单数
        /// </summary>
        public int ReturnCount { get; set; }
        /// <summary>
        /// 引货金额
        /// </summary>
        public decimal BalanceTotal { get; set; }
        /// <summary>
        /// 引货单数
        /// </summary>
        public int BalanceCount { get; set; }
        /// <summary>
        /// 反冲金额
        /// </summary>
        public decimal BalanceReturnTotal { get; set; }
        /// <summary>
        /// 反冲单数
        /// </summary>
        public int BalanceReturnCount { get; set; }
        /// <summary>
        /// 换货张数
        /// </summary>
        public int ChangeCount { get; set; }
        /// <summary>
        /// 换货金额
        /// </summary>
        public decimal ChangeTotal { get; set; }
    }
}
