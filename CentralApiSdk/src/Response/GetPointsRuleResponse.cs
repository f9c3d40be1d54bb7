using CentralApiSdk.Domain;
using System;
using System.Collections.Generic;

namespace CentralApiSdk.Response
{
    /// <summary>
    /// 获取积分规则响应
    /// </summary>
    public class GetPointsRuleResponse : WelreraResponse
    {
        /// <summary>
        /// 是否使用规则
        /// </summary>
        public bool UseRule { get; set; }

        /// <summary>
        /// 消费积分
        /// </summary>
        public decimal CostPoints { get; set; }

        /// <summary>
        /// 获得金额
        /// </summary>
        public decimal GetMoney { get; set; }

        /// <summary>
        /// 消费金额
        /// </summary>
        public decimal CostMoney { get; set; }

        /// <summary>
        /// 获得积分
        /// </summary>
        public decimal GetPoints { get; set; }

        /// <summary>
        /// 修改时间
        /// </summary>
        public DateTime? ModifiedTime { get; set; }

        /// <summary>
        /// 卡种Id
        /// </summary>
        public ulong CardTypeId { get; set; }

        /// <summary>
        /// 积分商品规则
        /// </summary>
        public IList<PointsPtypeRuleEntity> PointsPtypeRuleEntities { get; set; }

        /// <summary>
        /// 分时段积分规则
        /// </summary>
        public IList<PointsRuleEntity> PointRuleList { get; set; }

    }
}
