using CentralApiSdk.Domain;
using System.Collections.Generic;

namespace CentralApiSdk.Response
{
    /// <summary>
    /// 查询会员卡类型Response
    /// </summary>
    public class GetVipCardTypesResponse : WelreraResponse
    {
        /// <summary>
        /// 会员卡类型列表
        /// </summary>
        public IList<VipCardType> CardTypes { get; set; }
        /// <summary>
        /// 共收到多少条数据/1
        /// </summary>
        public int TotalResults { get; set; }
    }
}
