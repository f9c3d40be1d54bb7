namespace CentralApiSdk.Response
{
    /// <summary>
    /// 分销商消息响应
    /// </summary>
    public class DmsMessageResponse : WelreraResponse
    {
    }
}
