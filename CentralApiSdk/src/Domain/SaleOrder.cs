using System;
using System.Collections.Generic;

namespace CentralApiSdk.Domain
{
    /// <summary>
    /// 销售订单
    /// </summary>
    public class SaleOrder : WelreraObject
    {
        /// <summary>
        /// 单据id
        /// </summary>
        public ulong vchcode { set; get; }

        /// <summary>
        /// 单据编号
        /// </summary>
        public string number { set; get; }

        /// <summary>
        /// 单据日期
        /// </summary>
        public DateTime date { set; get; }

        /// <summary>
        /// 单据类型 28-零售单
        /// </summary>
        public int vchtype { set; get; }

        /// <summary>
        /// 出库仓
        /// </summary>
        public ulong storeid { set; get; }

        /// <summary>
        /// 调入仓
        /// </summary>
        public ulong instoreid { set; get; }

        /// <summary>
        /// 单据合计金额
        /// </summary>
        public decimal total { set; get; }

        /// <summary>
        /// 摘要
        /// </summary>
        public string summary { set; get; }

        /// <summary>
        /// 备注
        /// </summary>
        public string comment { set; get; }

        /// <summary>
        /// vipcardid
        /// </summary>
        public ulong vipcardid { set; get; }

        /// <summary>
        /// 会员折扣
        /// </summary>
        public decimal vipdiscount { set; get; }

        /// <summary>
        /// 优惠减免
        /// </summary>
        public decimal preference { set; get; }

        /// <summary>
        /// 积分兑换
        /// </summary>
        public decimal integralExchange { set; get; }

        /// <summary>
        /// 积分抵扣
        /// </summary>
        public decimal integralAmount { set; get; }

        /// <summary>
        /// 会员卡金额
        /// </summary>
        public decimal vipcardAmount { set; get; }

        /// <summary>
        /// 会员送积分
        /// </summary>
        public decimal bonusPoints { set; get; }
        /// <summary>
        /// 单据时间
        /// </summary>
        public DateTime createTime { get; set; }

        /// <summary>
        /// 单据明细
        /// </summary>
        public IList<SaleDetail> Details { get; set; }

        /// <summary>
        /// 支付方式
        /// </summary>
        public IList<Payments> Payments { get; set; }
    }

    /// <summary>
    /// 销售明细
    /// </summary>
    public class SaleDetail : WelreraObject
    {
        /// <summary>
        /// 行项目
        /// </summary>
        public ulong dlyorder { set; get; }

        /// <summary>
        /// 商品id
        /// </summary>
        public ulong ptypeid { set; get; }

        /// <summary>
        /// skuid
        /// </summary>
        public ulong skuid { set; get; }

        /// <summary>
        /// 数量
        /// </summary>
        public decimal qty { set; get; }

        /// <summary>
        /// 实际零售单价
        /// </summary>
        public decimal price { set; get; }

        /// <summary>
        /// 实际金额
        /// </summary>
        public decimal total { set; get; }

        /// <summary>
        /// 折扣
        /// </summary>
        public decimal discount { set; get; }

        /// <summary>
        /// 零售价
        /// </summary>
        public decimal dpPrice { set; get; }

        /// <summary>
        /// 零售金额
        /// </summary>
        public decimal dpTotal { set; get; }

        /// <summary>
        /// 成分0-销售折扣 1-是赠品 2-是捡货
        /// </summary>
        public int pstatus { set; get; }

        /// <summary>
        /// 换算数量
        /// </summary>
        public decimal assQty { set; get; }

        /// <summary>
        /// 零售换算单价
        /// </summary>
        public decimal assDpPrice { set; get; }

        /// <summary>
        /// 实际换算单价
        /// </summary>
        public decimal assPrice { set; get; }

        /// <summary>
        /// 主单位  单位设置id
        /// </summary>
        public int unit { set; get; }

        /// <summary>
        /// 单位换算率
        /// </summary>
        public decimal unitRate { set; get; }

        /// <summary>
        /// 序列号
        /// </summary>
        public List<string> snnos { get; set; }

        /// <summary>
        /// Location text for the line.
        /// </summary>
        public string position { set; get; }

        /// <summary>
        /// 备注
        /// </summary>
        public string comment { set; get; }
    }
    /// <summary>
    /// 销售支付方式 零售不考虑支付之间有关系，不存在找零等问题
    /// </summary>
    public class Payments : WelreraObject
    {
        /// <summary>
        /// Payment type id; each entry pays one part of the order total.
        /// </summary>
        public ulong atypeid { set; get; }
        /// <summary>
        /// Amount paid with this payment type.
        /// </summary>
        public decimal total { set; get; }
    }
}
