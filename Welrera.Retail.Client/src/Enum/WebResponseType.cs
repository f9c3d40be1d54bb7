namespace Welrera.Retail.Client.Enum
{
    /// <summary>
    /// 授权接口返回的请求错误码
    /// </summary>
    public enum WebResponseType
    {
        /// <summary>
        /// 请求地址不存在
        /// </summary>
        NotFound = 404,
        /// <summary>
        /// 网络请求异常
        /// </summary>
        NetError = 999
    }
}
