namespace CentralApiSdk.Response
{
    /// <summary>
    /// 触发商城订单同步接口返回
    /// </summary>
    public class TriggerEShopToDmsResponse : WelreraResponse
    {
        /// <summary>
        /// 接口是否成功
        /// </summary>
        public bool IsSuccess { get; set; }

        /// <summary>
        /// 错误捕获
        /// </summary>
        public string ErrorMsg { get; set; }
    }
}
