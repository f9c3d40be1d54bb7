/*
 * A Dapper.Contrib entity for table BF_Operator. It holds an operator's company, name, login
 * password, auth and refresh tokens with expiry times, a stop flag and timestamps.
 */
using System;
using Dapper.Contrib.Extensions;

namespace Welrera.Retail.Entity.Business.Entity {
    [Table("BF_Operator")]
    public class OperatorEntity {
        /// <summary>
        /// ExplicitKey means Insert writes the ID given by the caller instead of expecting the
        /// database to generate one.
        /// </summary>
        [ExplicitKey]
        public string ID { get; set; }
        public string CompanyID { get; set; }
        public string CompanyName { get; set; }
        public string FullName { get; set; }
        public string LoginPass { get; set; }
        public string AuthToken { get; set; }
        public string RefreshToken { get; set; }
        /// <summary>
        /// TokenExpires may be null, while ReExpiresTime and the other DateTime fields default to
        /// DateTime.MinValue when unset.
        /// </summary>
        public DateTime? TokenExpires { get; set; }
        public DateTime ReExpiresTime { get; set; }
        public bool IsStop { get; set; }
        public DateTime LastLoginTime { get; set; }
        public DateTime ModifiedTime { get; set; }
        public DateTime AuthTime { get; set; }
    }
}
