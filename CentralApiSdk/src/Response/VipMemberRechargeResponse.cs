using CentralApiSdk.Domain;
using System.Collections.Generic;

namespace CentralApiSdk.Response
{
    /// <summary>
    /// 充值 Rsponse
    /// </summary>
    public class VipMemberRechargeResponse : WelreraResponse
    {
        /// <summary>
        /// 同步状态
        /// </summary>
        public bool isSuccess { get; set; }

        /// <summary>
        /// 成功了ID
        /// </summary>
        public IList<string> successIdList { get; set; }

        /// <summary>
        /// error list list
        /// </summary>
        public IList<VipMemberRechargeRequestEntity> failedList { get; set; }
        /// <summary>
        /// result type
        /// </summary>
        public SyncResultType ResultType { get; set; }
        /// <summary>
        /// 充值返回信息
        /// </summary>
        public IList<VipReturnOrderInfo> VipReturnOrderInfoList { get; set; }
        /// <summary>
        /// 提示代码
        /// </summary>
        public int error_code { get; set; }
        /// <summary>
        /// 提示信息
        /// </summary>
        public string error_msg { get; set; }
    }
}
