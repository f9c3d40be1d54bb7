/*
 * Holds one line of a stock in/out document as a flat record. It covers product ids and
 * descriptive texts, three property id/name pairs, several quantity and price fields in plain and
 * Ass forms, and source references back to the document it came from. There is no constructor, so
 * every string starts as null and every number as zero. Nothing here computes one field from
 * another: totals, rates and quantities are stored exactly as they are set.
 */
using System;

namespace Welrera.Retail.Entity
{
    public class OrderInOutdetailEntity
    {
        /// <summary>
        /// 折算单价
        /// </summary>
        public decimal AssPrice { get; set; }
        /// <summary>
        /// 折算数量
        /// </summary>
        public decimal AssQty { get; set; }
        public string Brand { get; set; }
        /// <summary>
        /// 品牌名称
        /// </summary>
        public string BrandName { get; set; }
        public string Comment { get; set; }
        /// <summary>
        /// 当前折算数量
        /// </summary>
        public decimal CurrAssQty { get; set; }
        /// <summary>
        /// 当前数量
        /// </summary>
        public decimal CurrQty { get; set; }
        /// <summary>
        /// 单据日期
        /// </summary>
        public DateTime Date { get; set; }
        /// <summary>
        /// Dlyorder is an id for the line. Vchcode, declared at the end of the class, holds the
        /// document's number.
        /// </summary>
        public ulong Dlyorder { get; set; }
        /// <summary>
        /// 条码
        /// </summary>
        public string FullBarcode { get; set; }
        /// <summary>
        /// ModifiedTime is nullable while Date is not, so a line that has never been modified can
        /// carry null here.
        /// </summary>
        public DateTime? ModifiedTime { get; set; }
        /// <summary>
        /// 类型全称
        /// </summary>
        public string PFullname { get; set; }
        public string Pic_Url { get; set; }
        /// <summary>
        /// 类型名称
        /// </summary>
        public string PName { get; set; }
        public decimal Price { get; set; }
        public ulong ProfileId { get; set; }
        /// <summary>
        /// Each numeric PropN id is paired with its PropNName text. Both are set independently and
        /// no check keeps them in step.
        /// </summary>
        public ulong Prop1 { get; set; }
        /// <summary>
        /// 属性1名称
        /// </summary>
        public string Prop1Name { get; set; }
        public ulong Prop2 { get; set; }
        /// <summary>
        /// 属性2名称
        /// </summary>
        public string Prop2Name { get; set; }
        public ulong Prop3 { get; set; }
        /// <summary>
        /// 属性3名称
        /// </summary>
        public string Prop3Name { get; set; }
        /// <summary>
        /// 片区
        /// </summary>
        public string PTypeArea { get; set; }
        /// <summary>
        /// 货号
        /// </summary>
        public string PTypeCode { get; set; }
        public ulong PTypeId { get; set; }
        /// <summary>
        /// 规格
        /// </summary>
        public string PTypeStandard { get; set; }
        /// <summary>
        /// 类型
        /// </summary>
        public string PTypeType { get; set; }
        /// <summary>
        /// 单位
        /// </summary>
        public string PTypeUnit { get; set; }
        /// <summary>
        /// 克重
        /// </summary>
        public string PTypeWeight { get; set; }
        /// <summary>
        /// Qty, CurrQty and ToQty are kept beside their Ass counterparts, and the class applies no
        /// conversion between them.
        /// </summary>
        public decimal Qty { get; set; }
        public bool Redword { get; set; }
        public decimal RetailPrice { get; set; }
        public decimal RetailTotal { get; set; }
        public ulong SkuId { get; set; }
        /// <summary>
        /// SourceDlyorder and SourceVchcode use the same ulong type as Dlyorder and Vchcode, so
        /// lines can be matched against their source.
        /// </summary>
        public ulong SourceDlyorder { get; set; }
        public ulong SourceVchcode { get; set; }
        public ulong StoreId { get; set; }
        public decimal ToAssQty { get; set; }
        public decimal ToQty { get; set; }
        public decimal Total { get; set; }
        /// <summary>
        /// Unit is an int and UnitRate a decimal, but Urate0 to Urate2 are strings. Any arithmetic
        /// on those three needs parsing first.
        /// </summary>
        public int Unit { get; set; }
        public decimal UnitRate { get; set; }
        public string Urate0 { get; set; }
        public string Urate1 { get; set; }
        public string Urate2 { get; set; }
        /// <summary>
        /// 单号
        /// </summary>
        public ulong Vchcode { get; set; }
    }
}
