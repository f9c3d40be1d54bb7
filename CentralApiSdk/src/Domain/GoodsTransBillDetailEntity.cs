namespace CentralApiSdk.Domain
{
    /// <summary>
    /// 商品调价单实体类
    /// </summary>
    public class GoodsTransBillDetailEntity : WelreraObject
    {
        /// <summary>
        /// 单据编号
        /// </summary>
        public ulong VchCode { get; set; }

        /// <summary>
        /// 明细单据编号
        /// </summary>
        public ulong DlyOrder { get; set; }

        /// <summary>
        /// 核算实体编号
        /// </summary>
        public ulong ProfileId { get; set; }

        /// <summary>
        /// 商品编号
        /// </summary>
        public ulong PtypeId { get; set; }

        /// <summary>
        /// 执行码
        /// </summary>
        public ulong SkuId { get; set; }

        /// <summary>
        /// 调出数量
        /// </summary>
        public decimal OutQty { get; set; }

        /// <summary>
        /// 调出辅助数量
        /// </summary>
        public decimal OutAssQty { get; set; }

        /// <summary>
        /// 调出价格
        /// </summary>
        public decimal Price { get; set; }

        /// <summary>
        /// 调入数量
        /// </summary>
        public decimal InQty { get; set; }

        /// <summary>
        /// 调入辅助价格
        /// </summary>
        public decimal AssPrice { get; set; }

        /// <summary>
        /// 调入辅助数量
        /// </summary>
        public decimal InAssQty { get; set; }

        /// <summary>
        /// 单位
        /// </summary>
        public int Unit { get; set; }

        /// <summary>
        /// 单位换算系数
        /// </summary>
        public decimal UnitRate { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Comment { get; set; }
    }
}
