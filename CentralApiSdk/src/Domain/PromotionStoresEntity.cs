namespace CentralApiSdk.Domain
{
    /// <summary>
    /// 系统新增- 促销-应用门店实体类
    /// </summary>
    public class PromotionStoresEntity:WelreraObject
    {
        /// <summary>
        /// 记录编号
        /// </summary>
        public ulong Id { get; set; }

        /// <summary>
        /// 促销单编号
        /// </summary>
        public ulong Vchcode { get; set; }

        /// <summary>
        /// 门店编号
        /// </summary>
        public ulong StoreId { get; set; }
    }
}
