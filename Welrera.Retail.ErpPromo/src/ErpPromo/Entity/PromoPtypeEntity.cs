namespace Welrera.Retail.ErpPromo.Entity
{
    public  class PromoPtypeEntity
    {
        /// <summary>
        /// 品种编号
        /// </summary>
        public ulong Id { get; set; }
        /// <summary>
        /// 促销后产生的备注
        /// </summary>
        public string Comment { get; set; }
        /// <summary>
        /// 商品折扣
        /// </summary>
        public decimal Discount { get; set; }
        /// <summary>
        /// 单价
        /// </summary>
        public decimal Price { get; set; }
        /// <summary>
        /// 商品进价
        /// </summary>
        public decimal JPrice { get; set; }

        public decimal SalePrice { get; set; }
        /// <summary>
        /// 购入数量
        /// </summary>
        public decimal Count { get; set; }
        /// <summary>
        /// 适用于当前商品的活动编号
        /// </summary>
        public ulong RuleId { get; set; }
        /// <summary>
        /// 是否已参与促销活动
        /// </summary>
        public bool IsPromo { get; set; }
        /// <summary>
        /// 是否已参与ERP促销活动
        /// </summary>
        internal bool IsErpPromoTaken { get; set; }

        public bool IsSpecial { get; set; }
        /// <summary>
        /// 品种单位
        /// </summary>
        public int Unit { get; set; }

        /// <summary>
        /// This multiplies Count to give base units when tier quantities are compared.
        /// </summary>
        public decimal UnitRate { get; set; }

        public ulong SkuId { get; set; }

        /// <summary>
        /// The comment on Comment: text is appended on each promotion applied, so repeated runs add
        /// repeated tags.
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// 促销小记
        /// </summary>
        public decimal PromoTotal { get; set; }
    }
}
