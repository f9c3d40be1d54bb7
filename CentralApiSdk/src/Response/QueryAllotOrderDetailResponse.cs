using CentralApiSdk.Domain;
using System.Collections.Generic;

namespace CentralApiSdk.Response
{
    /// <summary>
    /// 查询分配单明细响应
    /// </summary>
    public class QueryAllotOrderDetailResponse : WelreraResponse
    {
        /// <summary>
        /// 错误信息
        /// </summary>
        public string ErrorMsg { get; set; }

        /// <summary>
        /// 是否成功
        /// </summary>
        public bool IsSuccess { get; set; }

        /// <summary>
        /// 分配单明细列表
        /// </summary>
        public List<DlyTransEntity> lstEntities { get; set; }
    }
}
