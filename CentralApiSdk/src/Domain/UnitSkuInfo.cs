using System.Collections.Generic;

namespace CentralApiSdk.Domain
{
    /// <summary>
    /// One SKU of a product with its properties, unit and barcode.
    /// </summary>
    public class UnitSkuInfo : WelreraObject
    {
        /// <summary>
        /// 平台SKU序号
        /// </summary>
        public ulong EshopSkuId { get; set; }

        /// <summary>
        /// 计量单位与SKU  对应关系的流水号  
        /// </summary>
        public ulong UnitSkuId { get; set; }

        ///颜色SKU序号
        public ulong SkuId { get; set; }

        /// <summary>
        /// 商品属性1
        /// </summary>
        public PTypePropValue Prop1 { get; set; }

        /// <summary>
        /// 商品属性2
        /// </summary>
        public PTypePropValue Prop2 { get; set; }

        /// <summary>
        /// 商品属性3
        /// </summary>
        public PTypePropValue Prop3 { get; set; }

        /// <summary>
        /// 计量单位
        /// </summary>
        public UnitPrice Unit { get; set; }

        /// <summary>
        /// 全条形码
        /// </summary>
        public string FullBarcode { get; set; }

        /// <summary>
        /// 自定义编码
        /// </summary>
        public string Xcode { get; set; }

        /// <summary>
        /// 商品属性
        /// </summary>
        public string Properties { get; set; }

        /// <summary>
        /// Opening stock per warehouse for this SKU.
        /// </summary>
        public List<GoodsStocksDetail> iniGoodsStocksDetailList { get; set; }

        /// <summary>
        /// 是否新建
        /// </summary>
        public bool IsNew { get; set; }

        /// <summary>
        /// 是否停用
        /// </summary>
        public bool IsStop { get; set; }
    }
}
