namespace Welrera.Retail.Common.CommonEnums
{
    /// <summary>
    /// VIP充值类型
    /// </summary>
    public enum VIPRechargeType
    {
        /// <summary>
        /// 充次
        /// </summary>
        RechargeNumber=0,
        /// <summary>
        /// 充值
        /// </summary>
        RechargeMoney=1,
        /// <summary>
        /// 无
        /// <para>默认</para>
        /// </summary>
        None=3,
        /// <summary>
        /// 赠送
        /// </summary>
        Beenus=4,
        /// <summary>
        /// 剩余次数
        /// </summary>
        TimesLeft=5
    }
}
