/*
 * Maps a BF_PaymentType row for Dapper.Contrib, with ID as a caller-assigned explicit key.
 * PaymentShowEntity derives from it to add a shortcut label for the selection list. WorkShiftsDB
 * looks up the cash type for a company by matching FullName.
 */
using Dapper.Contrib.Extensions;
using System;

namespace Welrera.Retail.Entity
{
    /// <summary>
    /// 支付方式
    /// </summary>
    [Table("BF_PaymentType")]
    public class PaymentTypeEntity
    {
        [ExplicitKey]
        public string ID { get; set; }
        public string CompanyID { get; set; }
        public string FullName { get; set; }
        public string Name { get; set; }
        public string UserCode { get; set; }
        public string Comment { get; set; }
        public bool Deleted { get; set; }
        public bool IsStop { get; set; }
        public bool IsShow { get; set; }
        /// <summary>
        /// 币种，本币为"0"
        /// </summary>
        public string CurrencyId { get; set; }
        /// <summary>
        /// 排序
        /// </summary>
        public int RowIndex { get; set; }
        public DateTime ModifiedTime { get; set; }
    }
}
