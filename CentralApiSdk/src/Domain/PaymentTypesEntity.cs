/*
 * Plain record of a payment type: names, user code, comment, currency id, and deleted, show and
 * stop flags. It also has an optional ModifiedTime that is null when unset.
 */
using System;

namespace CentralApiSdk.Domain
{
    public class PaymentTypesEntity : WelreraObject
    {
        public ulong ID { get; set; }
        public string FullName { get; set; }
        public string Name { get; set; }
        public string UserCode { get; set; }
        public string Comment { get; set; }
        public bool Deleted { get; set; }
        public DateTime? ModifiedTime { get; set; }
        public ulong CurrencyId { get; set; }
        public bool Show { get; set; }
        public bool IsStop { get; set; }
        /// <summary>
        /// 下载是用于负责行排序的字段编号 清除状态下默认为0
        /// </summary>
        public int RowIndex { get; set; }
    }
}
