using Dapper.Contrib.Extensions;
using System;

namespace Welrera.Retail.Entity
{
    /// <summary>
    /// 商品属性设置
    /// </summary>
    [Table("BF_PTypeProp")]
    public class PTypePropEntity
    {
        [ExplicitKey]
        public string ID { get; set; }
        public string CompanyID { get; set; }
        /// <summary>
        /// 类型 0-款式扩展属性1 1-款式扩展属性2 2-款式扩展属性3 3-商品扩展属性1 4-商品扩展属性2 5-商品扩展属性3
        /// </summary>
        public int TypeID { get; set; }
        public string Title { get; set; }
        public string Remark { get; set; }
        public bool Enabled { get; set; }
        public DateTime ModifiedTime { get; set; }
    }
}
