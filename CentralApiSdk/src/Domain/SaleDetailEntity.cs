using System;

namespace CentralApiSdk.Domain
{
    /// <summary>
    /// 销售单明细
    /// </summary>
    public class SaleDetailEntity : WelreraObject
    {
        /// <summary>
        /// 单据编号
        /// </summary>
        public ulong vchcode { get; set; }

        /// <summary>
        /// 明细编码
        /// </summary>
        public ulong dlyorder { get; set; }

        /// <summary>
        /// 核算实体编号
        /// </summary>
        public ulong profileid { get; set; }

        /// <summary>
        /// 单据日期
        /// </summary>
        public DateTime date { get; set; }

        /// <summary>
        /// 单据类型
        /// </summary>
        public int vchtype { get; set; }

        /// <summary>
        /// 门店
        /// </summary>
        public ulong storeid { get; set; }

        /// <summary>
        /// 经手人编号
        /// </summary>
        public ulong etypeid { get; set; }

        /// <summary>
        /// 商品编号
        /// </summary>
        public ulong ptypeid { get; set; }

        /// <summary>
        /// 规格号
        /// </summary>
        public ulong skuid { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public decimal qty { get; set; }

        /// <summary>
        /// 单价
        /// </summary>
        public decimal price { get; set; }

        /// <summary>
        /// 金额
        /// </summary>
        public decimal total { get; set; }

        /// <summary>
        /// 折扣率
        /// </summary>
        public decimal discount { get; set; }

        /// <summary>
        /// 折后价
        /// </summary>
        public decimal dpPrice { get; set; }

        /// <summary>
        /// 折后额
        /// </summary>
        public decimal dpTotal { get; set; }

        /// <summary>
        /// 辅助数量
        /// </summary>
        public decimal assQty { get; set; }

        /// <summary>
        /// 辅助折扣价
        /// </summary>
        public decimal assDpPrice { get; set; }

        /// <summary>
        /// 辅助单价
        /// </summary>
        public decimal assPrice { get; set; }

        /// <summary>
        /// 计量单位 商品第1/2/3/4/5/6/7单位，见枚举 CangstatUnitEnum
        /// </summary>
        public int unit { get; set; }

        /// <summary>
        /// 单位换算系数
        /// </summary>
        public decimal unitRate { get; set; }

        /// <summary>
        /// Held as a bool, so only two states travel with each detail line. It defaults to false
        /// when unset, the same as an explicit false.
        /// </summary>
        public bool pstatus { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string comment { get; set; }

        /// <summary>
        /// Red-bill flag held as a bool, unlike the byte Redword of GoodsOrtherBillEntity, so this
        /// entity serialises it as true or false rather than as a number. Map with care when
        /// copying between the two models.
        /// </summary>
        public bool redword { get; set; }
    }
}
