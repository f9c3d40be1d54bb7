/*
 * Row types for two tables: BF_Operator holds an operator's login password, auth and refresh
 * tokens with their expiry times, and login and modification times; BF_LocalCompany holds a
 * company id, name and creation time. Both use caller-assigned string keys.
 */
using Dapper.Contrib.Extensions;
using System;

namespace Welrera.Retail.Entity
{
    [Table("BF_Operator")]
    public class OperatorEntity
    {
        [ExplicitKey]
        public string ID{ get; set; }
        public string CompanyID{ get; set; }
        public string CompanyName { get; set; }
        public string FullName { get; set; }
        public string LoginPass { get; set; }
        public string AuthToken { get; set; }
        public string RefreshToken { get; set; }
        /// <summary>
        /// TokenExpires and ReExpiresTime are non-nullable, so an operator without tokens holds
        /// DateTime.MinValue in them unless they are set.
        /// </summary>
        public DateTime TokenExpires { get; set; }
        public DateTime ReExpiresTime { get; set; }
        public bool IsStop { get; set; }
        public DateTime LastLoginTime { get; set; }
        public DateTime ModifiedTime { get; set; }
        public DateTime AuthTime { get; set; }
    }

    /// <summary>
    /// LocalCompanyEntity is a separate table type with its own caller-assigned string key.
    /// </summary>
    [Table("BF_LocalCompany")]
    public class LocalCompanyEntity {
        [ExplicitKey]
        public string ID { get; set; }
        public string CompanyName { get; set; }
        public DateTime CreateTime { get; set; }
    }
}
