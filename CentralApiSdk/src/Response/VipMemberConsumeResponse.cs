using CentralApiSdk.Domain;
using System.Collections.Generic;

namespace CentralApiSdk.Response
{
    /// <summary>
    /// 会员卡消费 response
    /// </summary>
    public class VipMemberConsumeResponse : WelreraResponse
    {
        /// <summary>
        /// 同步状态
        /// </summary>
        public bool isSuccess { get; set; }

        /// <summary>
        /// 单据同步后，中台返回同步ID结果，isSuccess=false时，该值为空
        /// </summary>
        public SyncResultType ResultType { get; set; }

        /// <summary>
        /// 成功的单据ID:mobile解析 格式为list['a','b','c']
        /// </summary>
        public IList<string> successIdList { get; set; }

        /// <summary>
        /// 失败的列表信息:mobile解析 格式为list
        /// error code(ErrorCode:code msg)
        /// </summary>
        public IList<VipMemberConsumeRequestEntity> failedList { get; set; }

        /// <summary>
        /// Jsonstring类型的Failed单据列表
        /// </summary>
        public string FailesListString { get; set; }

        /// <summary>
        /// 接口错误信息
        /// </summary>
        public string ErrorMsg { get; set; }
        /// <summary>
        /// 余额
        /// </summary>
        public decimal CardBalanceTotal { get; set; }
        /// <summary>
        /// Carries the card's external id as an unsigned 64-bit value; a negative or fractional
        /// number in the JSON will not bind to this ulong. Unlike the other members of this
        /// response it has no description, so it is read only through the numeric id.
        /// </summary>
        public ulong CardExtId { get; set; }
        /// <summary>
        /// 积分
        /// </summary>
        public decimal CardIntergalTotal { get; set; }

        /// <summary>
        /// 返回的单据号
        /// </summary>
        public string ClientId { get; set; }

        /// <summary>
        /// 线上单据提交返回服务器单据Id，用于申请售后服务
        /// </summary>
        public ulong ServerId { get; set; }
    }
}
