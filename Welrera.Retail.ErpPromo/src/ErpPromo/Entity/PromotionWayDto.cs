namespace Welrera.Retail.ErpPromo.Entity
{
    /// <summary>
    /// ERP 活动方式演示方式类 
    /// </summary>
    public class PromotionWayDto
    {
        public ulong Id { get; set; }

        /// <summary>
        /// 对应的活动编号
        /// </summary>
        public ulong Ruleid { get; set; }
        /// <summary>
        /// 享受活动 的商品数量下限
        ///  买()件即可享受折扣时 使用该变量
        /// </summary>
        public int LimitTotalNum { get; set; }
        /// <summary>
        /// 订单价格上限
        /// 拍下至少()以上即可享受折扣时 使用该变量 
        /// </summary>
        public decimal LimitTotalPrice { get; set; }

        /// <summary>
        /// 活动描述
        /// </summary>
        public string Message { get; set; }
        /// <summary>
        /// 折扣率
        /// </summary>
        public decimal Discount { get; set; }
        /// <summary>
        ///  减免 
        /// </summary>
        public decimal Preference { get; set; }
    }
}
