using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace CentralApiSdk.Domain
{
    /// <summary>
    /// 会员
    /// </summary>
    [JsonObject(MemberSerialization.OptOut)]
    public class Customer : WelreraObject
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
        /// 会员姓名
        /// </summary>
        public string CustomerName { get; set; }

        /// <summary>
        /// 手机号
        /// </summary>
        public string PhoneNumber { get; set; }

        /// <summary>
        /// 卡号
        /// </summary>
        public string CardNumber { get; set; }

        /// <summary>
        /// 身份证号码
        /// </summary>
        public string HolderID { get; set; }

        /// <summary>
        /// 会员卡类型ID
        /// </summary>
        public ulong CardTypeID { get; set; }

        /// <summary>
        /// 折扣
        /// </summary>
        public decimal Discount { get; set; }

        /// <summary>
        /// 会员余额
        /// </summary>
        public decimal Balance { get; set; }

        /// <summary>
        /// 会员积分
        /// </summary>
        public decimal Points { get; set; }

        /// <summary>
        /// 发卡时间
        /// </summary>
        public DateTime HandOutDate { get; set; }

        /// <summary>
        /// 有效期
        /// </summary>
        public DateTime ValidDate { get; set; }

        /// <summary>
        /// 卡状态（0正常，1挂失，2预设，3过期，4作废）
        /// </summary>
        public int CardStatus { get; set; }

        /// <summary>
        /// 信息更新时间
        /// </summary>
        public DateTime ModifiedTime { get; set; }

        /// <summary>
        /// 是否删除
        /// </summary>
        public bool IsDeleted { get; set; }
        /// <summary>
        /// 是否有密码
        /// </summary>
        public bool HasPassWord { get; set; }

        /// <summary>
        /// 会员卡支付密码
        /// </summary>
        public string PayPassWord { get; set; }

        /// <summary>
        /// 适用门店id列表
        /// </summary>
        public List<ulong> StoreId { get; set; }

        /// <summary>
        ///  使用积分
        /// </summary>
        public decimal UsedIntegralTotal { get; set; }

        /// <summary>
        /// 抵扣总金额
        /// </summary>
        public decimal DeductionTotal { get; set; }

        /// <summary>
        /// 通过储值进行消费
        /// </summary>
        public decimal CommonUsedTotal { get; set; }

        /// <summary>
        /// 通过积分进行消费
        /// </summary>
        public decimal CommonIntegralTotal { get; set; }

        /// <summary>
        ///  积分是否过期
        /// </summary>
        public bool IntegralValid { get; set; }

        /// <summary>
        /// 是否初始化账单积分
        /// </summary>
        public bool UseBase { get; set; }

        /// <summary>
        /// 账单积分
        /// </summary>
        public decimal BaseIntegral { get; set; }

    }
}
