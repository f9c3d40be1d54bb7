/*
 * Carries a work shift for posting: counters and totals, ids, cash figures and the list of cash
 * entries, without the ProfileId and ID that WorkShift adds.
 */
namespace CentralApiSdk.Domain
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// 投递班次对象（Post用）
    /// </summary>
    public class WorkShiftRequestEntity : WelreraObject
    {
        /// <summary>
        /// 班次内存取款项
        /// </summary>
        public List<WorkShiftInOutCashEntity> lstCashEntities { get; set; }

        //班次信息
        public ulong LocalID { get; set; }

        public ulong StoreID { get; set; }

        public ulong POSID { get; set; }

        public ulong ETypeID { get; set; }

        /// <summary>
        /// String times, so no format is enforced or parsed here.
        /// </summary>
        public String StartTime { get; set; }

        public String EndTime { get; set; }

        /// <summary>
        /// Counts are ints and totals are decimals; nothing here checks that they agree.
        /// </summary>
        public int SaleCount { get; set; }

        public decimal SaleTotal { get; set; }

        public int ReturnCount { get; set; }

        public decimal ReturnTotal { get; set; }

        /// <summary>
        /// 零售换货退回金额
        /// </summary>
        public decimal ChangeTotal { get; set; }
        /// <summary>
        /// 零售换货退回数量
        /// </summary>
        public int ChangeCount { get; set; }

        /// <summary>
        /// 初始备用金
        /// </summary>

        public decimal IniCash { get; set; }
        /// <summary>
        /// 存款
        /// </summary>
        public decimal InCash { get; set; }
        /// <summary>
        /// 取款
        /// </summary>
        public decimal OutCash { get; set; }

    }
}
