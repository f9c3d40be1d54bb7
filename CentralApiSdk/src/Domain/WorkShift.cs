/*
 * Holds a work shift as one unit: counters and totals, ids, cash figures, and the list of cash
 * deposit and withdrawal entries kept as WorkShiftInOutCashEntity. WorkShift carries every field
 * of WorkShiftRequestEntity plus ProfileId and ID.
 */
using System;
using System.Collections.Generic;

namespace CentralApiSdk.Domain
{
    /// <summary>
    /// 同步班次实体
    /// </summary>
    public class WorkShift : WelreraObject
    {
        /// <summary>
        /// No initializer, so the list is null until assigned; nothing here keeps InCash or OutCash
        /// equal to its entries.
        /// </summary>
        public List<WorkShiftInOutCashEntity> lstCashEntities { get; set; }

        public decimal IniCash { get; set; }

        public decimal InCash { get; set; }

        public decimal OutCash { get; set; }
        public ulong LocalID { get; set; }

        public ulong StoreID { get; set; }

        public ulong POSID { get; set; }

        public ulong ETypeID { get; set; }

        /// <summary>
        /// Start and end times are strings, so whatever format the caller writes is passed on
        /// unparsed.
        /// </summary>
        public String StartTime { get; set; }

        public String EndTime { get; set; }

        public int SaleCount { get; set; }

        public decimal SaleTotal { get; set; }

        public int ReturnCount { get; set; }

        public decimal ReturnTotal { get; set; }

        
        public ulong ProfileId { get; set; }

        
        public ulong ID { get; set; }

        /// <summary>
        /// 零售换货退回金额
        /// </summary>
        public decimal ChangeTotal { get; set; }

        /// <summary>
        /// 零售换货退回数量
        /// </summary>
        public int ChangeCount { get; set; }
    }
    /// <summary>
    /// 存取款
    /// </summary>
    public class WorkShiftInOutCashEntity : WelreraObject
    {
        public ulong ID { get; set; }
        public ulong ProfileId { get; set; }
        public ulong WorkShiftId { get; set; }
        /// <summary>
        /// Type is a bool, so only two kinds of entry can be told apart.
        /// </summary>
        public bool Type { get; set; }
        public decimal Cash { get; set; }
        public DateTime InOutTime { get; set; }
        public int FailedType { get; set; }
        public string SyncMessage { get; set; }
    }

}
