using CentralApiSdk.Domain;
using System.Collections.Generic;

namespace CentralApiSdk.Response
{
    /// <summary>
    /// 保存零售草单响应
    /// </summary>
    public class NewSaveRetailBillDrafResponse : WelreraResponse
    {
        /// <summary>
        /// 成功的单据
        /// </summary>
        public List<DraftBillEntity> SuccessedBills { get; set; }

        /// <summary>
        /// 总记录数
        /// </summary>
        public int TotalResults { get; set; }
    }
}
