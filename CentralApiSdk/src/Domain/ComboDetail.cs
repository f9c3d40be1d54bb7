namespace CentralApiSdk.Domain
{
    /// <summary>
    /// 组合明细
    /// </summary>
    public class ComboDetail : WelreraObject
    {
        /// <summary>
        /// 编号
        /// </summary>
        public ulong ID { get; set; }

        /// <summary>
        /// 组合编号
        /// </summary>
        public ulong ComboID { get; set; }

        /// <summary>
        /// 商品编号
        /// </summary>
        public ulong PTypeID { get; set; }

        /// <summary>
        /// 执行码
        /// </summary>
        public ulong SkuID { get; set; }

        /// <summary>
        /// 组合单位
        /// </summary>
        public int Unit { get; set; }

        /// <summary>
        /// 组合单位换算系数
        /// </summary>
        public decimal UnitRate { get; set; }

        /// <summary>
        /// 组合数
        /// </summary>
        public decimal Qty { get; set; }

        /// <summary>
        /// 价格
        /// </summary>
        public decimal Price { get; set; }

        /// <summary>
        /// 小计
        /// </summary>
        public decimal Total { get; set; }

        /// <summary>
        /// 停用
        /// </summary>
        public bool Stoped { get; set; }

        /// <summary>
        /// 是赠品
        /// </summary>
        public bool IsGift { get; set; }
    }
}
