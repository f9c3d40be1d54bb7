namespace CentralApiSdk.Domain
{
    /// <summary>
    ///  零售草稿明细实体类
    /// </summary>
    public class RetailBillDrafDetailEntity : WelreraObject
    {
        /// <summary>
        /// 明细编码
        /// </summary>
        public ulong DlyOrder { get; set; }

        /// <summary>
        /// 单据编码
        /// </summary>
        public ulong VchCode { get; set; }

        /// <summary>
        /// 核算实体编码
        /// </summary>
        public ulong ProfileID { get; set; }

        /// <summary>
        /// 商品编码
        /// </summary>
        public ulong PtypeID { get; set; }

        /// <summary>
        /// 规格号
        /// </summary>
        public ulong SkuID { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public decimal Qty { get; set; }

        /// <summary>
        /// 单量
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
        /// 单价
        /// </summary>
        public decimal DpPrice { get; set; }

        /// <summary>
        /// 折后金额
        /// </summary>
        public decimal DpTotal { get; set; }

        /// <summary>
        /// 辅助数量
        /// </summary>
        public decimal AssQty { get; set; }

        /// <summary>
        /// 辅助折扣价
        /// </summary>
        public decimal AssDpPrice { get; set; }

        /// <summary>
        /// 辅助单价
        /// </summary>
        public decimal AssPrice { get; set; }

        /// <summary>
        /// 计量单位 商品第1/2/3/4/5/6/7单位，见枚举 CangstatUnitEnum
        /// </summary>
        public int Unit { get; set; }

        /// <summary>
        ///  单位换算系数
        /// </summary>
        public decimal UnitRate { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Comment { get; set; }

        /// <summary>
        /// 操作后合并的 组合明细ID 预设为 当前快进保存 的 dlydrafcombo表 明细号
        /// </summary>
        public ulong DlyComboID { get; set; }

        /// <summary>
        /// 是否是 组合商品
        /// </summary>
        public bool IsCombo { get; set; }

        /// <summary>
        /// 是否是赠品,商品折扣即是零元购的赠品状态;
        /// </summary>
        public bool IsGift { get; set; }

        /// <summary>
        /// 销售数量【未使用】
        /// </summary>
        public decimal SaleQty { get; set; }

        /// <summary>
        /// 序列号
        /// </summary>
        public string Snno { get; set; }

        /// <summary>
        /// 促销明细号
        /// </summary>
        public ulong PromoDlyorder { get; set; }

        /// <summary>
        /// 本单品称重得来
        /// </summary>
        public bool IsBarcodeScale { get; set; }
    }
}
