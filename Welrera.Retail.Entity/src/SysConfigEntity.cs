using System;

using Dapper.Contrib.Extensions;

namespace Welrera.Retail.Entity
{
    /// <summary>
    /// Key-value configuration per company; ConfigValue is stored as text, so callers parse it to
    /// the type they need.
    /// </summary>
    [Table("BF_SysConfig")]
    public class SysConfigEntity
    {
        #region Model
        /// <summary>
        /// ID
        /// </summary>
        [ExplicitKey]
        public string ID
        { get; set; }
        /// <summary>
        /// ConfigName
        /// </summary>
        public string ConfigName
        { get; set; }
        /// <summary>
        /// ConfigValue
        /// </summary>
        public string ConfigValue
        { get; set; }
        /// <summary>
        /// ConfigComment
        /// </summary>
        public string ConfigComment
        { get; set; }
        /// <summary>
        /// ModifiedTime
        /// </summary>
        public DateTime ModifiedTime
        { get; set; }
        /// <summary>
        /// CompanyId
        /// </summary>
        public string CompanyId
        { get; set; }
        #endregion Model

    }
}
