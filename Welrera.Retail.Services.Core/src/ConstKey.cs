namespace Welrera.Retail.Services.Core
{
    /// <summary>
    /// 常量
    /// </summary>
    public static class ConstKey
    {
        /// <summary>
        /// 零售单
        /// </summary>
        public const int ORDERTYPE_SALE = 12;
        /// <summary>
        /// 零售退货单
        /// </summary>
        public const int ORDERTYPE_RETURN = 13;
        /// <summary>
        /// 零售换货单
        /// </summary>
        public const int ORDERTYPE_CHANGE = 142;
    }
}
