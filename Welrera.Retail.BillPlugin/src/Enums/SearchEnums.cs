namespace Welrera.Retail.BillPlugin.Enums
{
    /// <summary>
    /// 查询
    /// </summary>
    public enum SearchEnums
    {
        /// <summary>
        /// 商品
        /// </summary>
        Ptype = 1,

        /// <summary>
        /// 促销
        /// </summary>
        Promo = 2,

        /// <summary>
        /// 会员
        /// </summary>
        VipMember = 3,

        /// <summary>
        /// 秤号商品
        /// </summary>
        SnnoPtype = 4
    }
}
