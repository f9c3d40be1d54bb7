namespace CentralApiSdk.Response
{
    /// <summary>
    /// 获取商品数量响应
    /// </summary>
    public class GetPTypesCountResponse : WelreraResponse
    {
        /// <summary>
        /// 商品数量
        /// </summary>
        public int PTypesCount { get; set; }

        /// <summary>
        /// 总数
        /// </summary>
        public int TotalResults { get; set; }
    }
}
