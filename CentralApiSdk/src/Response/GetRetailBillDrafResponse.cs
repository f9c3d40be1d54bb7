using CentralApiSdk.Domain;
using System.Collections.Generic;

namespace CentralApiSdk.Response
{
    /// <summary>
    /// 获取零售草单列表响应
    /// </summary>
    public class GetRetailBillDrafResponse : WelreraResponse
    {
        /// <summary>
        /// 草单列表
        /// </summary>
        public IList<RetailBillDrafEntity> BillDraftList { get; set; }

        /// <summary>
        /// 总记录数
        /// </summary>
        public int TotalResults { get; set; }
    }
}
