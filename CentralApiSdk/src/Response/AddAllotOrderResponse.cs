namespace CentralApiSdk.Response
{
    /// <summary>
    /// 添加分配单响应
    /// </summary>
    public class AddAllotOrderResponse : WelreraResponse
    {
        /// <summary>
        /// 是否成功
        /// </summary>
        public bool IsSuccess { get; set; }

        /// <summary>
        /// 错误信息
        /// </summary>
        public string ErrorMsg { get; set; }

        /// <summary>
        /// 总记录数
        /// </summary>
        public int TotalResults { get; set; }
    }
}
