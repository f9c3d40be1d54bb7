/*
 * Maps one BF_PTypePropValue row for Dapper.Contrib. ID is an explicit key the caller assigns, and
 * no member is excluded from writes, so every property maps to a column.
 */
using Dapper.Contrib.Extensions;
using System;

namespace Welrera.Retail.Entity
{
    /// <summary>
    /// 商品属性值
    /// </summary>
    [Table("BF_PTypePropValue")]
    public class PTypePropValueEntity
    {
        [ExplicitKey]
        public string ID { get; set; }
        public string CompanyID { get; set; }
        public int PropID { get; set; }
        public string FullName { get; set; }
        public bool Deleted { get; set; }
        public DateTime ModifiedTime { get; set; }
    }
}
