namespace Welrera.Retail.BillPlugin.Enums
{
    /// <summary>
    /// 发往客显的 "金额|类型" 消息中的类型：结算金额
    /// </summary>
    public enum SettleType
    {
        /// <summary>
        /// 单据应收
        /// </summary>
        OrderMoney = 1
    }

    /// <summary>
    /// 发往客显的 "金额|类型" 消息中的类型：结算阶段
    /// </summary>
    public enum RetainEnum
    {
        /// <summary>
        /// 校验通过、打开结算窗口前
        /// </summary>
        AfterCheck = 2
    }

    /// <summary>
    /// 发往客显的 "内容|类型" 消息中的类型：显示内容
    /// </summary>
    public enum ScreenSelectType
    {
        /// <summary>
        /// 商品汇总
        /// </summary>
        商品汇总 = 3
    }
}
