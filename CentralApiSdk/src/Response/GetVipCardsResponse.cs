using CentralApiSdk.Domain;
using System.Collections.Generic;

namespace CentralApiSdk.Response
{
    /// <summary>
    /// 查询会员卡列表Response
    /// </summary>
    public class GetVipCardsResponse : WelreraResponse
    {
        /// <summary>
        /// 错误代码
        /// </summary>
        public int ErrorCode { get; set; }

        /// <summary>
        /// 会员卡列表
        /// </summary>
        public IList<VipCard> VipCards { get; set; }

        /// <summary>
        /// 共收到多少条数据/1
        /// </summary>
        public int TotalResults { get; set; }
    }
}
