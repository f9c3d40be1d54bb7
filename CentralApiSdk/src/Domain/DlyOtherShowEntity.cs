using System;

namespace CentralApiSdk.Domain
{
    /// <summary>
    /// Line of a transfer document with product details for display.
    /// </summary>
    public class DlyOtherShowEntity : WelreraObject
    {
        /// <summary>
        /// 接收数量
        /// </summary>
        public decimal ToQty { get; set; }

        /// <summary>
        /// 接收辅助数量
        /// </summary>
        public decimal ToAssQty { get; set; }


        /// <summary>
        /// Voucher and line order of the source line this one was made from.
        /// </summary>
        public ulong SourceVchcode { get; set; }

        public ulong SourceDlyorder { get; set; }

        /// <summary>
        /// 目前可调入或者移出的数量
        /// </summary>
        public decimal CurrQty { get; set; }

        /// <summary>
        /// 目前可调入或者移出的辅助数量
        /// </summary>
        public decimal CurrAssQty { get; set; }

        #region DlyOther字段

        /// <summary>
        /// Voucher code of the document that owns this line.
        /// </summary>
        public ulong Vchcode { get; set; }

        /// <summary>
        /// 后台生成，从1开始增加
        /// </summary>
        public ulong Dlyorder { get; set; }

        /// <summary>
        /// 单据类型
        /// </summary>
        public ApiVchTypes VchType { get; set; }

        /// <summary>
        /// 清单日期
        /// </summary>
        public DateTime Date { get; set; }

        /// <summary>
        /// 关联营业部或者仓库的流水号
        /// </summary>
        public ulong StoreId { get; set; }

        /// <summary>
        /// Product of this line; SkuId picks the colour, size and season SKU.
        /// </summary>
        public ulong PTypeId { get; set; }

        /// <summary>
        /// SKU编号，数量管理，商品档案最多三个商品属性对应SKU编号，往来单位下的-如果qtyenabled=false则对应自动生成0SKU编号
        /// </summary>
        public ulong SkuId { get; set; }

        /// <summary>
        /// Serial-number setting held as an int, not a bool.
        /// </summary>
        public int SNEnabled { get; set; }

        /// <summary>
        /// 颜色流水号
        /// </summary>
        public ulong Prop1 { get; set; }

        /// <summary>
        /// 尺码流水号
        /// </summary>
        public ulong Prop2 { get; set; }

        /// <summary>
        /// 季度流水号
        /// </summary>
        public ulong Prop3 { get; set; }

        /// <summary>
        /// 商品属性启用
        /// </summary>
        public bool PropEnabled { get; set; }

        /// <summary>
        /// Protect days of the product, as on the product settings.
        /// </summary>
        public int ProtectDays { get; set; }

        /// <summary>
        /// Qty times Price gives Total; with 3 at 10.00 Total is 30.00.
        /// </summary>
        public decimal Qty { get; set; }

        public decimal Price { get; set; }

        public decimal Total { get; set; }

        /// <summary>
        /// Unit and UnitRate convert Qty to base units; a rate of 6 makes 2 equal 12.
        /// </summary>
        public int Unit { get; set; }

        /// <summary>
        /// 计量转换比率
        /// </summary>
        public decimal UnitRate { get; set; }

        /// <summary>
        /// AssQty and AssPrice hold the line in the other unit.
        /// </summary>
        public decimal AssQty { get; set; }

        public decimal AssPrice { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Comment { get; set; }

        /// <summary>
        /// 红冲标志
        /// </summary>
        public bool Redword { get; set; }

        /// <summary>
        /// 租户编码（后台统一返回）
        /// </summary>
        public ulong ProfileId { get; set; }

        #endregion


        /// <summary>
        /// 获取品牌全名字段
        /// 底层需要查询出来
        /// </summary>
        public string Brand { get; set; }
        /// <summary>
        /// 商品档案全名
        /// </summary>
        public string PFullname { get; set; }
        /// <summary>
        /// 商品档案包装单位
        /// </summary>
        public string PTypeUnit { get; set; }
        /// <summary>
        /// 商品档案商品名称
        /// </summary>
        public string PName { get; set; }
        /// <summary>
        /// 商品档案商品编码
        /// </summary>
        public string PTypeCode { get; set; }
        /// <summary>
        /// 商品档案商品规格
        /// </summary>
        public string PTypeStandard { get; set; }
        /// <summary>
        /// 商品档案商品类型
        /// </summary>
        public string PTypeType { get; set; }
        /// <summary>
        /// 商品档案商品产地
        /// </summary>
        public string PTypeArea { get; set; }
        /// <summary>
        /// 全条码
        /// </summary>
        public string FullBarcode { get; set; }
        /// <summary>
        /// 商品重量字段
        /// </summary>
        public string PTypeWeight { get; set; }
        /// <summary>
        /// 品牌名称
        /// </summary>
        public string BrandName { get; set; }
        /// <summary>
        /// 商品属性颜色全名
        /// </summary>
        public string Prop1Name { get; set; }
        /// <summary>
        /// 商品属性尺码全名
        /// </summary>
        public string Prop2Name { get; set; }
        /// <summary>
        /// 商品属性季度全名
        /// </summary>
        public string Prop3Name { get; set; }
        /// <summary>
        /// 零售价格
        /// </summary>
        public decimal RetailPrice { get; set; }
        /// <summary>
        /// 零售额
        /// </summary>
        public decimal RetailTotal { get; set; }
        /// <summary>
        /// 商品图片地址
        /// </summary>
        public string Pic_Url { get; set; }
        /// <summary>
        /// 要货单的商品调拨单的最后修改时间
        /// </summary>
        public DateTime? ModifiedTime { get; set; }
        /// <summary>
        /// 商品档案的编码0
        /// </summary>
        public string Urate0 { get; set; }
        /// <summary>
        /// 商品档案的编码1
        /// </summary>
        public string Urate1 { get; set; }
        /// <summary>
        /// 商品档案的编码2
        /// </summary>
        public string Urate2 { get; set; }
    }
}
