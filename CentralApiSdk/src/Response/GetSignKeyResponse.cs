namespace CentralApiSdk.Response
{
    /// <summary>
    /// 获取签名key响应
    /// </summary>
    public class GetSignKeyResponse : WelreraResponse
    {
        /// <summary>
        /// 签名key
        /// </summary>
        public string SignKey { get; set; }
    }
}
