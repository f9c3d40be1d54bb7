/*
 * A Dapper.Contrib row for table BF_GridConfig recording whether one named grid column is visible,
 * per company and ETypeID. The ID is an explicit key that the caller supplies.
 */
using System;
using Dapper.Contrib.Extensions;

namespace Welrera.Retail.Entity {
    [Table("BF_GridConfig")]
    public class GridConfigEntity{
        [ExplicitKey]
        public string ID { get; set; }
        public string GID { get; set; }
        public string CompanyID { get; set; }
        public string ETypeID { get; set; }
        public string ColumnName { get; set; } 
        public bool IsVisable { get; set; }
        public DateTime ModifiyTime { get; set; }
    }
}
