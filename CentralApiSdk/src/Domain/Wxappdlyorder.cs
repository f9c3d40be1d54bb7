namespace CentralApiSdk.Domain
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// 微小店订单
    /// </summary>
    public class Wxappdlyorder : WelreraObject
    {
        /// <summary>
        /// 单据ID
        /// </summary>
        public ulong Vchcode { get; set; }

        /// <summary>
        /// 单据编码
        /// </summary>
        public string Number { get; set; }

        /// <summary>
        /// 会员
        /// </summary>
        public ulong Profileid { get; set; }

        /// <summary>
        /// 单据类型
        /// </summary>
        public int Vchtype { get; set; }

        /// <summary>
        /// 日期
        /// </summary>
        public DateTime Date { get; set; }

        /// <summary>
        /// 摘要
        /// </summary>
        public string Summary { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Comment { get; set; }

        /// <summary>
        /// 门店
        /// </summary>
        public ulong Storeid { get; set; }

        /// <summary>
        /// 导购
        /// </summary>
        public ulong Etypeid { get; set; }

        /// <summary>
        /// 订单最后编辑人
        /// </summary>
        public ulong Inputno { get; set; }

        /// <summary>
        /// POS机
        /// </summary>
        public ulong Posid { get; set; }

        /// <summary>
        /// 班次
        /// </summary>
        public ulong Workshiftid { get; set; }

        /// <summary>
        /// 合计
        /// </summary>
        public decimal Total { get; set; }

        /// <summary>
        /// 积分
        /// </summary>
        public decimal IntegralAmount { get; set; }

        /// <summary>
        /// 积分抵扣付款
        /// </summary>
        public decimal IntegralExchange { get; set; }

        /// <summary>
        /// 实收
        /// </summary>
        public decimal Settletotal { get; set; }

        /// <summary>
        /// 优惠
        /// </summary>
        public decimal Preference { get; set; }

        /// <summary>
        /// 会员优惠
        /// </summary>
        public decimal Vipdiscount { get; set; }

        /// <summary>
        /// 开单已过账
        /// </summary>
        public bool Iscreatedbill { get; set; }

        /// <summary>
        /// 过账单据
        /// </summary>
        public ulong Postvchcode { get; set; }

        /// <summary>
        /// 使用的会员卡
        /// </summary>
        public ulong Vipcardid { get; set; }

        /// <summary>
        /// Amounts in this order are decimal so sums stay exact. The ulong ids default to zero when
        /// the reply omits them.
        /// </summary>
        public decimal VipcardAmount { get; set; }

        /// <summary>
        /// 订单号
        /// </summary>
        public string OrderCode { get; set; }

        /// <summary>
        /// openid
        /// </summary>
        public string OpenId { get; set; }

        /// <summary>
        /// 商品总数
        /// </summary>
        public decimal PtypeCount { get; set; }
        /// <summary>
        /// The details list below keeps its lowercase name when serialized; reading matches it
        /// case-insensitively. It is null when the reply has no details, so check it before use.
        /// </summary>
        public string StoreName { get; set; }

        /// <summary>
        /// 订单详情
        /// </summary>
        public List<WxappdlyorderDetail> details { get; set; }
    }
}
