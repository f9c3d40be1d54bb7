namespace CentralApiSdk.Response
{
    /// <summary>
    /// 重建系统响应
    /// </summary>
    public class RebuildSystemResponse :  WelreraResponse
    {
        /// <summary>
        /// Api调用失败返回失败代码
        /// </summary>
        public int error_code { get; set; }

        /// <summary>
        /// Api调用失败返回失败消息
        /// </summary>
        public string error_msg { get; set; }

        /// <summary>
        /// 成功
        /// </summary>
        public bool Success { get; set; }
    }
}
