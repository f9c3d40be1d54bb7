namespace CentralApiSdk.Domain
{
    /// <summary>
    /// One line of Wxappdlyorder.details. Quantities, prices and UnitRate are decimal, while Unit
    /// is an int. Ids default to zero and flags to false when absent from the reply.
    /// </summary>
    public class WxappdlyorderDetail : WelreraObject
    {
        /// <summary>
        /// 订单ID
        /// </summary>
        public ulong Dlyorder { get; set; }

        /// <summary>
        /// 单据ID
        /// </summary>
        public ulong Vchcode { get; set; }

        /// <summary>
        /// 用户
        /// </summary>
        public ulong Profileid { get; set; }

        /// <summary>
        /// 商品ID
        /// </summary>
        public ulong Ptypeid { get; set; }

        /// <summary>
        /// SKUID
        /// </summary>
        public ulong Skuid { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public decimal Qty { get; set; }

        /// <summary>
        /// 单价
        /// </summary>
        public decimal Price { get; set; }

        /// <summary>
        /// 金额
        /// </summary>
        public decimal Total { get; set; }

        /// <summary>
        /// 折扣
        /// </summary>
        public decimal Discount { get; set; }

        /// <summary>
        /// 销售单价
        /// </summary>
        public decimal Dp_price { get; set; }

        /// <summary>
        /// 销售金额
        /// </summary>
        public decimal DpTotal { get; set; }

        /// <summary>
        /// 辅数量
        /// </summary>
        public decimal AssQty { get; set; }

        /// <summary>
        /// 辅单价
        /// </summary>
        public decimal AssDpPrice { get; set; }

        /// <summary>
        /// 辅单价
        /// </summary>
        public decimal AssPrice { get; set; }

        /// <summary>
        /// 单位
        /// </summary>
        public int Unit { get; set; }

        /// <summary>
        /// 单位系数
        /// </summary>
        public decimal UnitRate { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Comment { get; set; }

        /// <summary>
        /// 组合商品ID
        /// </summary>
        public ulong DlycomboId { get; set; }

        /// <summary>
        /// 是否组合商品
        /// </summary>
        public bool IsCombo { get; set; }

        /// <summary>
        /// 是否赠品
        /// </summary>
        public bool IsGift { get; set; }

        /// <summary>
        /// 串草号
        /// </summary>
        public string Snno { get; set; }

        /// <summary>
        /// 商品名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 商品属性
        /// </summary>
        public string Propinfo { get; set; }
    }
}
