using CentralApiSdk.Domain;
using System.Collections.Generic;

namespace CentralApiSdk.Response
{
    /// <summary>
    /// 获取会员卡类型Response
    /// </summary>
    public class GetVipMemberCardTypesResponse : WelreraResponse
    {
        /// <summary>
        /// List返回数组
        /// </summary>
        public IList<CardType> CardTypes { get; set; }

        /// <summary>
        /// 共收到多少条数据
        /// </summary>
        public int TotalResults { get; set; }
    }
}
