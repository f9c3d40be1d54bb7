using System;
using Newtonsoft.Json;

namespace CentralApiSdk.Domain
{
    /// <summary>
    /// 新增会员返回
    /// </summary>
    [JsonObject(MemberSerialization.OptOut)]
    public class AddCustomerRes : WelreraObject
    {
        /// <summary>
        /// Crm 中心生成的会员ID
        /// </summary>
        public ulong ID { get; set; }
        /// <summary>
        /// Crm 中心生成的会员ID
        /// </summary>
        public ulong VipMemberID { get; set; }
        /// <summary>
        /// Crm 中心生成的会员卡ID
        /// </summary>
        public ulong VipMemberCardID { get; set; }
        /// <summary>
        /// 会员号
        /// </summary>
        public string Number { get; set; }

        /// <summary>
        /// 同步时间
        /// </summary>
        public DateTime ModifiedTime { get; set; }
    }
}
