using CentralApiSdk.Domain;

namespace CentralApiSdk.Response
{
    /// <summary>
    /// 报表服务响应
    /// </summary>
    public class ReportServiceResponse : WelreraResponse
    {
        /// <summary>
        /// 响应列表
        /// </summary>
        public ResponseItem[] Items { set; get; }

    }
}
