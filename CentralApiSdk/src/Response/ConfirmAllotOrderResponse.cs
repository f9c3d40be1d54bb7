namespace CentralApiSdk.Response
{
    /// <summary>
    /// 确认分配单响应
    /// </summary>
    public class ConfirmAllotOrderResponse : WelreraResponse
    {
        /// <summary>
        /// 是否成功
        /// </summary>
        public bool IsSuccess { get; set; }

        /// <summary>
        /// 错误信息
        /// </summary>
        public string ErrorMsg { get; set; }
    }
}
