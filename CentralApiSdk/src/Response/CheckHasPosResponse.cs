namespace CentralApiSdk.Response
{
    /// <summary>
    /// 快速开店判断是否有机器响应
    /// </summary>
    public class CheckHasPosResponse : WelreraResponse
    {
        /// <summary>
        /// 是否有机器
        /// </summary>
        public bool HasPos { get; set; }

        /// <summary>
        /// 消息
        /// </summary>
        public string Message { get; set; }
    }
}
