namespace CentralApiSdk.Response
{
    /// <summary>
    /// 打印回调响应
    /// </summary>
    public class PrintCallBackResponse : WelreraResponse
    {
        /// <summary>
        /// 是否成功
        /// </summary>
        public bool Success { get; set; }
    }
}
