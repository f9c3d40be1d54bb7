namespace CentralApiSdk.Domain
{
    /// <summary>
    /// Chooses which field the delivery search text is matched against.
    /// </summary>
    public enum EshopDeliveryQueryType
    {
        /// <summary>
        /// 系统交易编码
        /// </summary>
        TradeId,
        /// <summary>
        /// 手机号
        /// </summary>
        Mobile,
        /// <summary>
        /// 买家姓名
        /// </summary>
        BuyerName,
        /// <summary>
        /// 买家账号
        /// </summary>
        BuyerAccount
    }
}
