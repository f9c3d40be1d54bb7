/*
 * Maps a points rule to a row of BF_PointRule through Dapper.Contrib. Details, a list of
 * PointRulePtypeEntity, and CanUserRule are marked Write(false), so inserts and updates skip them
 * and the caller fills them separately.
 */
using Dapper.Contrib.Extensions;
using System;
using System.Collections.Generic;

namespace Welrera.Retail.Entity
{
    [Table("BF_PointRule")]
    public class PointRuleEntity
    {
        #region reset
        /// <summary>
        /// With ExplicitKey, ID must be set by the caller before insert.
        /// </summary>
        [ExplicitKey]
        public string ID { get; set; }
        public string CompanyID { get; set; }
        /// <summary>
        /// 是否启用规则设置
        /// </summary>
        public bool UseRole { get; set; }
        public decimal CostPoints { get; set; }
        public decimal GetMoney { get; set; }
        public decimal CostMoney { get; set; }
        public decimal GetPoints { get; set; }
        public DateTime ModifiedTime { get; set; }

        /// <summary>
        /// 扣减规则详细
        /// </summary>
        [Write(false)]
        public List<PointRulePtypeEntity> Details { get; set; }

        /// <summary>
        /// 卡类型ID
        /// </summary>
        public string CardTypeId { get; set; }

        /// <summary>
        /// 目前是否还可创建规则
        /// </summary>
        [Write(false)]
        public bool CanUserRule { get; set; }

        #endregion
    }
}
