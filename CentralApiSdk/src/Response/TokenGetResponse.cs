namespace CentralApiSdk.Response
{
    /// <summary>
    /// token获取响应
    /// </summary>
    public class TokenGetResponse : WelreraResponse
    {

        /// <summary>
        /// 响应
        /// </summary>
        public string Response { get; set; }

    }
}
