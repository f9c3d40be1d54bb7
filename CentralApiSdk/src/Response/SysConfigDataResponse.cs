using CentralApiSdk.Domain;
using System.Collections.Generic;

namespace CentralApiSdk.Response
{
    /// <summary>
    /// 获取系统配置参数响应
    /// </summary>
    public class SysConfigDataResponse : WelreraResponse
    {
        /// <summary>
        /// 系统配置集合
        /// </summary>
        public IList<SysConfigDataEntity> SysConfigList { get; set; }

    }
}
