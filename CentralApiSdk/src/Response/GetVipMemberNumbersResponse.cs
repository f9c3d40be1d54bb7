using CentralApiSdk.Domain;
using System.Collections.Generic;

namespace CentralApiSdk.Response
{
    /// <summary>
    /// 获取会员卡面额列表Response
    /// </summary>
    public class GetVipMemberNumbersResponse : WelreraResponse
    {
        /// <summary>
        /// 返回会员卡充值面额结账列表
        /// </summary>
        public List<VipNumbersInfo> VipNumInfo { get; set; }
    }
}
