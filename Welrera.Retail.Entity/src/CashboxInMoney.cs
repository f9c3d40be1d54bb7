/*
 * Row type for BF_CashboxInMoney, linking a money amount to a WorkID under a caller-assigned
 * numeric key.
 */
using Dapper.Contrib.Extensions;
using System;

namespace Welrera.Retail.Entity
{
    [Table("BF_CashboxInMoney")]
    public class CashboxInMoney
    {
        [ExplicitKey]
        public UInt64 ID { get; set; }
        public decimal GlobalMoney { get; set; }

        public string WorkID { get; set; }
    }
}
