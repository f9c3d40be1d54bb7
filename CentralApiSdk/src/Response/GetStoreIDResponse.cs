namespace CentralApiSdk.Response
{
    /// <summary>
    /// 获取门店Id响应
    /// </summary>
    public class GetStoreIDResponse : WelreraResponse
    {
        /// <summary>
        /// 门店Id
        /// </summary>
        public ulong StoreID { get; set; }
    }
}
