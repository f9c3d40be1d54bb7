using System;

namespace CentralApiSdk.Response
{
    /// <summary>
    /// 零售单规则响应
    /// </summary>
    public class RetailRuleResponse : WelreraResponse
    {
        /// <summary>
        /// 规则类型
        /// </summary>
        public int RuleType { get; set; }

        /// <summary>
        /// 可挂单数
        /// </summary>
        public int HoldNum { get; set; }

        /// <summary>
        /// 修改时间
        /// </summary>
        public DateTime? ModifiedTime { get; set; }
    }
}
