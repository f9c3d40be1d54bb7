namespace CentralApiSdk.Response
{
    /// <summary>
    /// 小票回退状态接口返回实体类
    /// </summary>
    public class RollBackReceiptResponse : WelreraResponse
    {
        /// <summary>
        /// 接口是否成功
        /// </summary>
        public bool IsSuccess { get; set; }
    }
}
