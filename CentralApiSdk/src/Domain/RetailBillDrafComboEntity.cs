namespace CentralApiSdk.Domain
{
    /// <summary>
    ///  零售草稿 组合商品明细实体类
    /// </summary>
    public class RetailBillDrafComboEntity : WelreraObject
    {
        /// <summary>
        /// 记录编号
        /// </summary>
        public ulong Id { get; set; }

        /// <summary>
        /// 单据编号
        /// </summary>
        public ulong Vchcode { get; set; }

        /// <summary>
        /// 组合商品编号
        /// </summary>
        public ulong Comboid { get; set; }

        /// <summary>
        /// 组合数量
        /// </summary>
        public decimal Qty { get; set; }

        /// <summary>
        /// 核算实体 备用
        /// </summary>
        public ulong Profileid { get; set; }
    }
}
