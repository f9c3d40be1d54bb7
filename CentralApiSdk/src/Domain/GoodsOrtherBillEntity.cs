using System;

namespace CentralApiSdk.Domain
{
    /// <summary>
    /// 商品其他出入库单实体类
    /// </summary>
    public class GoodsOrtherBillEntity : WelreraObject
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
        /// 价格
        /// </summary>
        public decimal Price { get; set; }

        /// <summary>
        /// 辅助价格
        /// </summary>
        public decimal AssPrice { get; set; }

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

        /// <summary>
        /// 日期
        /// </summary>
        public DateTime Date { get; set; }

        /// <summary>
        /// 单据类型
        /// </summary>
        public int Vchtype { get; set; }

        /// <summary>
        /// 仓库
        /// </summary>
        public ulong Storeid { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public decimal Qty { get; set; }

        /// <summary>
        /// 小计
        /// </summary>
        public decimal Total { get; set; }

        /// <summary>
        /// 辅助数量
        /// </summary>
        public decimal AssQty { get; set; }

        /// <summary>
        /// 转换数量
        /// </summary>
        public decimal ToQty { get; set; }

        /// <summary>
        /// 辅助转换数量
        /// </summary>
        public decimal ToAssQty { get; set; }

        /// <summary>
        /// 红蓝单标志
        /// </summary>
        public byte Redword { get; set; }
    }
}
