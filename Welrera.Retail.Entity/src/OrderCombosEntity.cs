/*
 * Row type for BF_OrderCombos, storing one combo line of an order: quantity, price, discount,
 * DpTotal and total, linked by OrderID and ComboID. OrderCombosShowEntity derives from it and adds
 * a combo's name, code, print flag, type and detail count for display.
 */
using Dapper.Contrib.Extensions;

namespace Welrera.Retail.Entity
{
    [Table("BF_OrderCombos")]
    public class OrderCombosEntity
    {
        /// <summary>
        /// All four id strings start as empty strings, so a new combo row has no null ids before it
        /// is filled.
        /// </summary>
        public OrderCombosEntity()
        {
            ID = string.Empty;
            CompanyID = string.Empty;
            OrderID = string.Empty;
            ComboID = string.Empty;
        }

        /// <summary>
        /// Caller-assigned string key, inserted as given by Dapper.Contrib because of ExplicitKey.
        /// </summary>
        [ExplicitKey]
        public string ID { get; set; }

        public string CompanyID { get; set; }

        public string OrderID { get; set; }

        public string ComboID { get; set; }

        public decimal Qty { get; set; }

        public decimal Price { get; set; }

        public decimal Discount { get; set; }

        public decimal DpTotal { get; set; }

        public decimal Total { get; set; }
    }

    /// <summary>
    /// 订单组合-显示类型
    /// </summary>
    public class OrderCombosShowEntity : OrderCombosEntity
    {
        /// <summary>
        /// 是否打印组合名称
        /// </summary>
        public bool IsPrintName { get; set; }

        /// <summary>
        /// 组合名称
        /// </summary>
        public string ComboName { get; set; }

        /// <summary>
        /// 组合编码
        /// </summary>
        public string ComboCode { get; set; }

        /// <summary>
        /// ComboType and DetailCount are plain values with no summary; nothing in this type
        /// computes them.
        /// </summary>
        public int ComboType { get; set; }

        public int DetailCount { get; set; }
    }
}
