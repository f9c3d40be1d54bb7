using System;

namespace CentralApiSdk.Domain
{
    /// <summary>
    /// 要货订单详情
    /// </summary>
    public class EshopDeliverDetailEntity : WelreraObject
    {
        /// <summary>
        /// 原系统次序号
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// 明细流水号
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// 要货流水号
        /// </summary>
        public string Vchcode { get; set; }

        /// <summary>
        /// SKU序号
        /// </summary>
        public string SkuId { get; set; }

        /// <summary>
        /// 商品档案编码
        /// </summary>
        public string PtypeId { get; set; }

        /// <summary>
        /// 销售数量
        /// </summary>
        public decimal Qty { get; set; }

        /// <summary>
        /// 销售价格
        /// </summary>
        public decimal Price { get; set; }

        /// <summary>
        /// 销售金额（价税合计）
        /// </summary>
        public decimal Total { get; set; }

        /// <summary>
        /// 全条码
        /// </summary>
        public string FullBarCode { get; set; }

        /// <summary>
        /// 结算金额
        /// </summary>
        public decimal SettleTotal { get; set; }

        /// <summary>
        ///     基本单位
        /// </summary>
        public object PtypeUnitName { get; set; }

        /// <summary>
        ///     规格关键词
        /// </summary>
        public string PtypeStandard { get; set; }

        /// <summary>
        ///     颜色
        /// </summary>
        public string Prop1 { get; set; }

        /// <summary>
        ///     尺码
        /// </summary>
        public string Prop2 { get; set; }

        /// <summary>
        ///     季度
        /// </summary>
        public string Prop3 { get; set; }

        /// <summary>
        ///     商品类型
        /// </summary>
        public string PtypeType { get; set; }

        /// <summary>
        ///     编码
        /// </summary>
        public string PtypeCode { get; set; }
        /// <summary>
        ///     全名
        /// </summary>
        public string PtypeFullName { get; set; }

        /// <summary>
        ///     自定义编码
        /// </summary>
        public string Xcode { get; set; }

        /// <summary>
        ///     颜色
        /// </summary>
        public string Prop1Value { get; set; }

        /// <summary>
        ///     尺码
        /// </summary>
        public string Prop2Value { get; set; }

        /// <summary>
        ///     季度
        /// </summary>
        public string Prop3Value { get; set; }

        /// <summary>
        ///     平台商品编码
        /// </summary>
        public string PlatformXcode { get; set; }

        /// <summary>
        /// 是否赠品
        /// </summary>
        public bool IsGift { get; set; }
    }
}
