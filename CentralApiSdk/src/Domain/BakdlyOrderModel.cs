using System;
using Newtonsoft.Json;

namespace CentralApiSdk.Domain
{
    /// <summary>
    /// 采购订单明细模型
    /// </summary>
    public class BakdlyOrderModel : WelreraObject
    {
        /// <summary>
        /// 明细编号
        /// </summary>
        public ulong DlyOrder {get;set;}

        /// <summary>
        /// 单据编号
        /// </summary>
        public ulong Vchcode { get; set; }

        /// <summary>
        /// 商品编号
        /// </summary>
        public ulong Ptypeid { get; set; }

        /// <summary>
        /// 商品编码
        /// </summary>
        public string UserCode { get; set; }

        /// <summary>
        /// 商品条码
        /// </summary>
        public string Fullbarcode { get; set; }

        /// <summary>
        /// 商品名称
        /// </summary>
        public string PtypeName { get; set; }

        /// <summary>
        /// 产地
        /// </summary>
        public string Area { get; set; }

        /// <summary>
        /// 规格
        /// </summary>
        public string Standard { get; set; }

        /// <summary>
        /// 型号
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// 品牌
        /// </summary>
        public string Brand { get; set; }

        /// <summary>
        /// 商品执行码
        /// </summary>
        public ulong Skuid { get; set; }

        /// <summary>
        /// 颜色
        /// </summary>
        public ulong Prop1 { get; set; }

        /// <summary>
        /// 尺码
        /// </summary>
        public ulong Prop2 { get; set; }

        /// <summary>
        /// 杯型
        /// </summary>
        public ulong Prop3 { get; set; }

        /// <summary>
        /// 颜色
        /// </summary>
        public string Prop1_Name { get; set; }

        /// <summary>
        /// 尺码
        /// </summary>
        public string Prop2_Name { get; set; }

        /// <summary>
        /// 杯型
        /// </summary>
        public string Prop3_Name { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public decimal Qty { get; set; }

        /// <summary>
        /// 单位名称
        /// </summary>
        public string Unit1Name { get; set; }

        /// <summary>
        /// 零售价
        /// </summary>
        public decimal RetailPrice { get; set; }

        /// <summary>
        /// 零售价金额
        /// </summary>
        public decimal RetailPriceTotal { get; set; }

        /// <summary>
        /// 执行数量
        /// </summary>
        public decimal HasFinishCount { get; set; }

        /// <summary>
        /// 未执行数量
        /// </summary>
        public decimal UnfinishCount { get; set; }

        /// <summary>
        /// 多执行数量
        /// </summary>
        public decimal AdditionCount { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Comment { get; set; }

        /// <summary>
        /// 单位
        /// </summary>
        public int Unit { get; set; }

        /// <summary>
        /// 单位换算系数
        /// </summary>
        public int unitRate { get; set; }

        /// <summary>
        /// 辅助数量
        /// </summary>
        public decimal assQty { get; set; }

        /// <summary>
        /// 辅助单价
        /// </summary>
        public decimal assPrice { get; set; }
    }
}
