/*
 * Row type for the BF_Employee table, holding a company employee's names, user code, store, stop
 * and deleted flags, and whether product and unit limits apply.
 */
using System;
using Dapper.Contrib.Extensions;

namespace Welrera.Retail.Entity
{
    [Table("BF_Employee")]
    public class EmployeeEntity
    {
        /// <summary>
        /// ID and CompanyID start as empty strings so they are never null on a new object; the
        /// other strings start as null.
        /// </summary>
        public EmployeeEntity()
        {
            ID = string.Empty;
            CompanyID = string.Empty;
        }

        /// <summary>
        /// The key is assigned by the caller and inserted as given, because of ExplicitKey.
        /// </summary>
        [ExplicitKey]
        public string ID { get; set; }

        public string CompanyID { get; set; }

        public string FullName { get; set; }

        public string Name { get; set; }

        public string NamePy { get; set; }

        public string UserCode { get; set; }

        public bool Deleted { get; set; }

        public bool IsStop { get; set; }

        public DateTime ModifiedTime { get; set; }

        /// <summary>
        /// StoreId is a string here, unlike the numeric store ids in CustomerConsumeEntity.
        /// </summary>
        public string StoreId { get; set; }

        /// <summary>
        /// ShortcutName is excluded from Insert and Update by Write(false) and holds an in-memory
        /// value only.
        /// </summary>
        [Write(false)]
        public string ShortcutName { get; set; }

        /// <summary>
        /// 是否启用商品限定(1:启用,0:禁用)
        /// </summary>
        public bool IsPtypeLimit { get; set; }

        /// <summary>
        /// 是否启用往来单位限定(1:启用，0:禁用)
        /// </summary>
        public bool IsBtypeLimit { get; set; }
    }
}
