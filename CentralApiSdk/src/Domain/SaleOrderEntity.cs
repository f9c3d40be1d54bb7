using System;

namespace CentralApiSdk.Domain
{
    /// <summary>
    /// 销售单
    /// </summary>
    public class SaleOrderEntity : WelreraObject
    {
        /// <summary>
        /// 门电编号
        /// </summary>
        public ulong instoreid { get; set; }

        /// <summary>
        /// 单据编号
        /// </summary>
        public ulong vchcode { get; set; }

        /// <summary>
        /// 核算实体编号
        /// </summary>
        public ulong profileid { get; set; }

        /// <summary>
        /// 单据号码
        /// </summary>
        public string number { get; set; }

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
        /// 金额
        /// </summary>
        public decimal total { get; set; }

        /// <summary>
        /// 摘要
        /// </summary>
        public string summary { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string comment { get; set; }

        /// <summary>
        /// 仓库
        /// </summary>
        public ulong inputNo { get; set; }

        /// <summary>
        /// 载体
        /// </summary>
        public ulong postNo { get; set; }

        /// <summary>
        /// 订单类型【对应枚举MeicanBillEnum】
        /// </summary>
        public int billtype { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime createTime { get; set; }

        /// <summary>
        /// 创建方式
        /// </summary>
        public int createType { get; set; }

        /// <summary>
        /// 是否草稿
        /// </summary>
        public bool draft { get; set; }

        /// <summary>
        /// 配送时间
        /// </summary>
        public DateTime overtime { get; set; }

        /// <summary>
        /// 是否是红单
        /// </summary>
        public bool redword { get; set; }

        /// <summary>
        /// 是否被红冲
        /// </summary>
        public bool redold { get; set; }

        /// <summary>
        /// 红冲原单
        /// </summary>
        public ulong redoldcode { get; set; }

        /// <summary>
        /// 会员编号
        /// </summary>
        public ulong vipcardid { get; set; }

        /// <summary>
        /// 会员优惠
        /// </summary>
        public decimal vipdiscount { get; set; }

        /// <summary>
        /// 优惠金额
        /// </summary>
        public decimal preference { get; set; }

        /// <summary>
        /// 积分兑换
        /// </summary>
        public decimal integralExchange { get; set; }

        /// <summary>
        /// 积分兑换金额
        /// </summary>
        public decimal integralAmount { get; set; }

        /// <summary>
        /// 储值支付金额
        /// </summary>
        public decimal vipcardAmount { get; set; }

        /// <summary>
        /// 累计积分
        /// </summary>
        public decimal bonusPoints { get; set; }

        /// <summary>
        /// 打印次数
        /// </summary>
        public int printtimes { get; set; }

        /// <summary>
        /// 配送公司编号
        /// </summary>
        public ulong postid { get; set; }

        /// <summary>
        /// 关联单据编号
        /// </summary>
        public ulong sourceVchcode { get; set; }
    }
}
