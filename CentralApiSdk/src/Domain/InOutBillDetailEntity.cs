using System;

namespace CentralApiSdk.Domain
{
    /// <summary>
    /// 商品出入库明细实体类
    /// </summary>
    public class InOutBillDetailEntity : WelreraObject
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
        /// 单据日期
        /// </summary>
        public DateTime Date { get; set; }

        /// <summary>
        /// 单据类型
        /// </summary>
        public int VchType { get; set; }

        /// <summary>
        /// 门店
        /// </summary>
        public ulong StoreId { get; set; }

        /// <summary>
        /// 商品编号
        /// </summary>
        public ulong PtypeId { get; set; }

        /// <summary>
        /// 规格号
        /// </summary>
        public ulong SkuId { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public decimal Qty { get; set; }

        /// <summary>
        /// 单价
        /// </summary>
        public decimal Price { get; set; }

        /// <summary>
        /// 金额
        /// </summary>
        public decimal Total { get; set; }

        /// <summary>
        /// 辅助数量
        /// </summary>
        public decimal AssQty { get; set; }

        /// <summary>
        /// 辅助单价
        /// </summary>
        public decimal AssPrice { get; set; }

        /// <summary>
        /// 计量单位 商品第1/2/3/4/5/6/7单位，见枚举 CangstatUnitEnum
        /// </summary>
        public int Unit { get; set; }

        /// <summary>
        /// 单位换算系数
        /// </summary>
        public decimal UnitRate { get; set; }

        /// <summary>
        /// 来源单据明细号
        /// </summary>
        public ulong SourceDlyOrder { get; set; }

        /// <summary>
        /// 来源单据编号
        /// </summary>
        public ulong SourceVchcode { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Comment { get; set; }

        /// <summary>
        /// 是否红单
        /// </summary>
        public bool RedWord { get; set; }
    }
}
