using System;
using Newtonsoft.Json;

namespace CentralApiSdk.Domain
{
    /// <summary>
    /// 会员卡类型
    /// </summary>
    [JsonObject(MemberSerialization.OptOut)]
    public class CardType : WelreraObject
    {
        /// <summary>
        /// 主键Id
        /// </summary>
        public ulong ID { get; set; }
        /// <summary>
        /// 卡名
        /// </summary>
        public string CardName { get; set; }
        /// <summary>
        /// 折扣
        /// </summary>
        public decimal Discount { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string Comment { get; set; }
        /// <summary>
        /// 信息更新时间
        /// </summary>
        public DateTime ModifiedTime { get; set; }
        /// <summary>
        /// 是否删除
        /// </summary>
        public bool IsDeleted { get; set; }
        /// <summary>
        /// 可以储值
        /// </summary>
        public bool CanDeposit { get; set; }
        /// <summary>
        /// 可累计积分
        /// </summary>
        public bool CanIntegral { get; set; }
    }
}
