using System;
using Newtonsoft.Json;

namespace CentralApiSdk.Domain
{
    /// <summary>
    /// 专卖价类型实体
    /// </summary>
    [JsonObject(MemberSerialization.OptOut)]
    public class VipCardType : WelreraObject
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
        /// 生效平台
        /// </summary>
        public int PlatformType { get; set; }
        /// <summary>
        /// 生效开始时间（如果会员折扣关联的是自定义优惠期间）
        /// </summary>
        public DateTime? CardStartTime { get; set; }
        /// <summary>
        /// 生效结束时间（如果会员折扣关联的是自定义优惠期间）
        /// </summary>
        public DateTime? CardEndTime { get; set; }
        /// <summary>
        /// 优惠天数
        /// </summary>
        public int CardDays { get; set; }
        /// <summary>
        /// 折扣
        /// </summary>
        public decimal Discount { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string Comment { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }
        /// <summary>
        /// 信息更新时间
        /// </summary>
        public DateTime ModifiedTime { get; set; }
        /// <summary>
        /// 是否删除
        /// </summary>
        public bool IsDeleted { get; set; }
        /// <summary>
        /// 是否启用
        /// </summary>
        public bool IsEnabled { get; set; }
        /// <summary>
        /// 可以储值
        /// </summary>
        public bool CanDeposit { get; set; }
        /// <summary>
        /// 可累计积分
        /// </summary>
        public bool CanIntegral { get; set; }

        /// <summary>
        /// 权重优先方式0 按照会员价1 按次卡冲减2 按特价
        /// </summary>
        public int PreferenceWay { get; set; }
        /// <summary>
        /// 会员价类型0 专柜会员价 1 配送会员价 2 电商会员价 3 商城会员价
        /// </summary>
        public int VipPriceType { get; set; }
        /// <summary>
        /// 可使用生日、积分倍数优惠规则
        /// </summary>
        public bool CanUserRule { get; set; }
    }
}
