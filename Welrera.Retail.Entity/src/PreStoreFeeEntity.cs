/*
 * Maps a BF_PreStoreFee row. WorkShiftsDB.GetPreFeeToday sums Total over the rows for one WorkID
 * and company, and the sum is 0 when no rows exist.
 */
using Dapper.Contrib.Extensions;
using System;

namespace Welrera.Retail.Entity
{
    /// <summary>
    /// 班次内的预存款（备用金）
    /// </summary>
    [Table("BF_PreStoreFee")]
    public class PreStoreFeeEntity
    {
        [ExplicitKey]
        public string ID { get; set; }
        public string CompanyID { get; set; }
        public string WorkID { get; set; }
        public decimal Total { get; set; }
        public DateTime CreateTime { get; set; }
    }
}
