using Newtonsoft.Json;

namespace CentralApiSdk.Domain
{
    /// <summary>
    /// 同步会员失败记录
    /// </summary>
    [JsonObject(MemberSerialization.OptOut)]
    public class SyncCustomerFailedEntity : WelreraObject
    {
        /// <summary>
        /// 同步会员记录ID（本地）
        /// </summary>
        public ulong ID { get; set; }

        /// <summary>
        /// 同步失败的类型（0新增，1修改，2积分变更，3删除）
        /// </summary>
        public int FailedType { get; set; }

        /// <summary>
        /// 如果为新增，此处返回会员返回的结果 
        /// </summary>
        public AddCustomerRes AddRes { get; set; }

        /// <summary>
        /// 同步失败信息
        /// </summary>
        public string SyncMessage { get; set; }
    }
}
