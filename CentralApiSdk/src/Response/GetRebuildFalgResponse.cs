using CentralApiSdk.Domain;

namespace CentralApiSdk.Response
{
    /// <summary>
    /// 重建系统响应
    /// </summary>
    public class GetRebuildFalgResponse : WelreraResponse
    {
        /// <summary>
        /// 系统设备
        /// </summary>
        public SysConfigDataEntity SysConfigMode { get; set; }

    }
}
